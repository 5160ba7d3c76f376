using System.Reflection;

// The version the update check compares with the update feed's and About shows.
[assembly: AssemblyVersion("1.0.0.0")]
