using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// The following GUID is for the ID of the typelib if this project is exposed to COM
[assembly: Guid("E655A182-AAF0-41C3-9F80-20B128268D4F")]
