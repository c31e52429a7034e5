/*Get Current version info*/
public static class CurrentBundleVersion{
    /*This is the version of the entire game*/
    public static readonly string version = "1.0.0";
}
