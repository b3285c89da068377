// Stand-in for WixToolset.Dtf.WindowsInstaller.CustomActionData: "key=value;key=value" (";;" is a literal ';').
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace WixToolset.Dtf.WindowsInstaller
{
    public class CustomActionData : Dictionary<string, string>
    {
        public CustomActionData()
        {
        }

        public CustomActionData(string data)
        {
            foreach (var pair in Split(data ?? string.Empty))
            {
                var equals = pair.IndexOf('=');
                if (equals > 0)
                    this[pair.Substring(0, equals)] = pair.Substring(equals + 1);
            }
        }

        public override string ToString() =>
            string.Join(";", this.Select(pair => pair.Key + "=" + (pair.Value ?? string.Empty).Replace(";", ";;")));

        private static IEnumerable<string> Split(string data)
        {
            var current = new StringBuilder();
            for (var i = 0; i < data.Length; i++)
            {
                if (data[i] == ';' && i + 1 < data.Length && data[i + 1] == ';')
                {
                    current.Append(';');
                    i++;
                }
                else if (data[i] == ';')
                {
                    yield return current.ToString();
                    current.Clear();
                }
                else
                {
                    current.Append(data[i]);
                }
            }

            if (current.Length > 0)
                yield return current.ToString();
        }
    }
}
