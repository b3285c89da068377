// Stand-in for WixToolset.Dtf.WindowsInstaller.CustomActionAttribute: marks a method the installer may call.
using System;

namespace WixToolset.Dtf.WindowsInstaller
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CustomActionAttribute : Attribute
    {
        public CustomActionAttribute()
        {
        }

        public CustomActionAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
