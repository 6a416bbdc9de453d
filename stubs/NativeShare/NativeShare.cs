// Stand-in for the NativeShare plug-in (a scene component; a stand-in: the plug-in is not on this
// machine). Nothing is shared: Share reports what would be, through Engine.Report.
using UnityEngine;

public class NativeShare : MonoBehaviour
{
    public void Share(string message, string filePath, string subject, string title)
    {
        string missing = System.IO.File.Exists(filePath) ? "" : " (no such file)";
        Engine.Report("NativeShare: \"" + message + "\" file " + filePath + missing
            + (subject != "" ? " subject \"" + subject + "\"" : "")
            + (title != "" ? " title \"" + title + "\"" : ""));
    }
}
