/*
 * Localizes one text object, found by name among the children of this transform's parent, using
 * the object's current text as the lookup key.
 */
using UnityEngine;

public class LocalizeComponent : MonoBehaviour
{
    public string TextObjectName = "Replace Me";
    public string TextObjectType = "tk2dTextMesh";

    // Use this for initialization
    protected void Start()
    {
        string text = string.Empty;

        // Any other TextObjectType string leaves the text untouched, and if no child has that
        // name, Find returns null and the component lookup throws.
        switch (TextObjectType)
        {
            case "tk2dTextMesh":
                {
                    tk2dTextMesh textMesh = base.transform.parent.Find(TextObjectName).GetComponent<tk2dTextMesh>();
                    // Literal backslash-n sequences in the translation become real newlines; for
                    // non-Latin languages the text is blanked.
                    textMesh.text = Localizer.latinLanguage ? Localizer.GetText(textMesh.text).Replace("\\n", "\n") : string.Empty;
                    textMesh.Commit();
                    break;
                }

            case "TextMesh":
                {
                    TextMesh textMesh = base.transform.parent.Find(TextObjectName).GetComponent<TextMesh>();
                    textMesh.text = Localizer.latinLanguage ? Localizer.GetText(textMesh.text).Replace("\\n", "\n") : string.Empty;
                    break;
                }

            case "Text":
                {
                    UnityEngine.UI.Text textMesh = base.transform.parent.Find(TextObjectName).GetComponent<UnityEngine.UI.Text>();
                    textMesh.text = Localizer.latinLanguage ? Localizer.GetText(textMesh.text).Replace("\\n", "\n") : string.Empty;
                    break;
                }
        }

    }


}
