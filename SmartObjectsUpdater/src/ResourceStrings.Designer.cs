using System.CodeDom.Compiler;
using System.Diagnostics;

[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
[DebuggerNonUserCode]
internal sealed class ResourceStrings
{
    private static System.Resources.ResourceManager resourceMan;
    private static System.Globalization.CultureInfo resourceCulture;

    internal ResourceStrings()
    {
    }
}
