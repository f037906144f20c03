/*
 * Holds build version metadata as string constants. SwaggerConfiguration looks up this type by
 * name in Program's assembly and reads SemVer as the OpenAPI document version. The class name, its
 * global namespace and the SemVer field name must therefore stay as they are, or the document
 * shows Unknown without any error.
 */
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
internal static class GitVersionInformation
{
    public const string AssemblySemFileVer = "1.0.2.0";
    public const string AssemblySemVer = "1.0.2.0";
    public const string BranchName = "master";
    public const string BuildMetaData = "";
    public const string CommitDate = "2025-05-22";
    public const string CommitsSinceVersionSource = "0";
    public const string EscapedBranchName = "master";
    public const string FullBuildMetaData = "Branch.master.Sha.7b699460d3dd80f3090bd4fb8b92ac12c1850f44";
    public const string FullSemVer = "1.0.2";
    public const string InformationalVersion = "1.0.2+Branch.master.Sha.7b699460d3dd80f3090bd4fb8b92ac12c1850f44";
    public const string Major = "1";
    public const string MajorMinorPatch = "1.0.2";
    public const string Minor = "0";
    public const string Patch = "2";
    public const string PreReleaseLabel = "";
    public const string PreReleaseLabelWithDash = "";
    public const string PreReleaseNumber = "";
    public const string PreReleaseTag = "";
    public const string PreReleaseTagWithDash = "";
    /// <summary>
    /// Read by reflection; GetValue(null) works on a const because it is exposed as a static
    /// literal field.
    /// </summary>
    public const string SemVer = "1.0.2";
    public const string Sha = "7b699460d3dd80f3090bd4fb8b92ac12c1850f44";
    public const string ShortSha = "7b69946";
    public const string UncommittedChanges = "74";
    public const string VersionSourceSha = "7b699460d3dd80f3090bd4fb8b92ac12c1850f44";
    public const string WeightedPreReleaseNumber = "60000";
}
