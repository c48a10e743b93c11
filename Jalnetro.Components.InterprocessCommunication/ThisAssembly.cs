using System;

/// <summary>
/// Provides access to the assembly's properties for diagnostic purposes.
/// </summary>
[System.CodeDom.Compiler.GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.4.240.38484")]
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
internal static class ThisAssembly
{
    /// <summary>
    /// Gets the build configuration of the project.
    /// </summary>
    internal const string AssemblyConfiguration = "Release";
    /// <summary>
    /// Gets the file version of the project.
    /// </summary>
    internal const string AssemblyFileVersion = "2.0.1.47156";
    /// <summary>
    /// Gets the informational version of the project.
    /// </summary>
    internal const string AssemblyInformationalVersion = "2.0.1+34b883c00b";
    /// <summary>
    /// Gets the name of the project.
    /// </summary>
    internal const string AssemblyName = "Jalnetro.Components.InterprocessCommunication";
    /// <summary>
    /// Gets the title of the project.
    /// </summary>
    internal const string AssemblyTitle = "Jalnetro.Components.InterprocessCommunication";
    /// <summary>
    /// Gets the file version of the project.
    /// </summary>
    internal const string AssemblyVersion = "2.0.0.0";
    /// <summary>
    /// The source code control commit ID for this compilation, if available.
    /// </summary>
    internal const string GitCommitId = "34b883c00baeba0bd9853bafc47a6c68ff851eb7";
    /// <summary>
    /// The date of the source code control commit for this compilation, if available.
    /// Represents the UTC time in an RFC3339-compatible string (YYYY-MM-DDTHH:mm:ssZ).
    /// </summary>
    internal static readonly DateTime GitCommitDate = new DateTime(639263636490000000L, DateTimeKind.Utc);
    /// <summary>
    /// A value indicating whether or not the project is public.
    /// </summary>
    internal const bool IsPublicRelease = true;
    /// <summary>
    /// A value indicating whether or not the project was built from an official repo source.
    /// </summary>
    internal const bool IsPrerelease = false;
    /// <summary>
    /// Gets the namespace for the project.
    /// </summary>
    internal const string RootNamespace = "Jalnetro.Components.InterprocessCommunication";

}
