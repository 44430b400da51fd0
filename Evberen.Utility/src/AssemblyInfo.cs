using System.Reflection;

// VersionReader.GetCopyright reads the copyright of this assembly.
[assembly: AssemblyCopyright("Copyright (C) 2004 by EVBEREN AG")]
