using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// General Information about an assembly is controlled through the following
//   set of attributes. Change these attribute values to modify the information
//   associated with an assembly.
[assembly: AssemblyTitle("WelreVio")]
[assembly: AssemblyDescription("WelreVio image processing development environment")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyTrademark("WelreVio")]

// Setting ComVisible to false makes the types in this assembly not visible
//   to COM components. If you need to access a type in this assembly from
//   COM, set the ComVisible attribute to true on that type.
[assembly: ComVisible(false)]
// The following GUID is for the ID of the typelib if this project is exposed to COM
[assembly: Guid("1a2bb9d3-dca3-442a-84c1-0fac5f4f3126")]

[assembly: SkinSoft.VisualStyler.Attributes.EnableVisualStylesInitialization()]
