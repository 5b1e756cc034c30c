/*
 * Provides a static table of localized strings keyed by text key. AddContent(path, resource)
 * copies a bundled XML resource to disk and loads it, and AddContent(path) parses a file and
 * records its path. The private AddContent(XmlNode) keeps each key's text only for the current
 * language, falling back to English. Setting Language maps a name to a code, clears the table and
 * reloads every recorded path. GetText returns the stored text or the key itself.
 */
using UnityEngine;
using System.IO;
using System.Xml;

using System.Collections;
using System.Collections.Generic;

public class Localizer {

    public const string EN = "en";
    public const string DEFAULT_LANG = "en";

    /// <summary>
    /// The language chosen by the user.
    /// Defaults to English.
    /// </summary>
    static private string _language = "en";

    /// <summary>
    /// Set together with _language by the Language setter, and LocalizeComponent blanks text
    /// whenever it is false.
    /// </summary>
    static public bool latinLanguage = true;

    /// <summary>
    /// Gets or sets the preferred language.
    /// </summary>
    static public string Language
    {
        get
        {
            return _language;
        }
        set
        {
            // Compares against the stored code rather than the name: setting "English" while the
            // code is "en" still runs the switch and reloads, but setting "en" again does nothing.
            // A null value throws when lowercased.
            if (_language != value)
            {
                switch (value.ToLower())
                {
                    case "en":
                    case "en-us":
                    case "en-uk":
                    case "en-in":
                    case "english":
                        _language = "en";
                        latinLanguage = true;
                        break;
                    case "arabic":
                        _language = "ar";
                        latinLanguage = false;
                        break;
                    case "french":
                        _language = "fr";
                        latinLanguage = true;
                        break;
                    case "spanish":
                        _language = "es";
                        latinLanguage = true;
                        break;
                    case "italian":
                        _language = "it";
                        latinLanguage = true;
                        break;
                    case "german":
                        _language = "de";
                        latinLanguage = true;
                        break;
                    case "portuguese":
                        _language = "pt";
                        latinLanguage = true;
                        break;
                        case "serbian":
            				_language = "sr";
                    	    latinLanguage = true;
                        	break;
                    case "tagalog":
                        _language = "tl";
                        latinLanguage = true;
                        break;
                    case "dutch":
                        _language = "nl";
                        latinLanguage = true;
                        break;

                    case "chinesetraditional":
                        _language = "zh-HK";
                        latinLanguage = false;
                        break;
                    case "chinese":
                    case "chinesesimplified":
                        _language = "zh-Hans";
                        latinLanguage = false;
                        break;
                    case "croatian":
                        _language = "hr";
                        latinLanguage = false;
                        break;
                    case "czech":
                        _language = "cs";
                        latinLanguage = false;
                        break;
                    case "slovak":
                        _language = "sk";
                        latinLanguage = false;
                        break;

                    case "russian":
                        _language = "ru";
                        latinLanguage = false;
                        break;

                        // Although this code is uppercase, AddContent lowercases both sides when
                        // comparing, so it matches a bg element.
                        case "bulgarian":
            				_language = "BG";
                    	    latinLanguage = false;
                        	break;
                        case "hindi":
                    	    _language = "hi";
                    	    latinLanguage = false;
                    	    break;
                        case "hungarian":
                        	_language = "hu";
                        	latinLanguage = false;
                        	break;
                    	case "romanian":
                        	_language = "ro";
                        	latinLanguage = false;
                        	break;
                    	case "vietnamese":
                        	_language = "vi";
                        	latinLanguage = false;
                        	break;
                    // Any unlisted name falls back to English and sets UnsupportedLanguage, which
                    // nothing here resets to false.
                    case "unknown":
                        default:
                        _language = "en"; // defaulting to English (latin language)
                        latinLanguage = true;
                        UnsupportedLanguage = true;
                        break;
                    
                }
                Debug.Log("Language: " + _language);
                // mark text's as needing update.
                if (_content != null)
                {
                    _content.Clear();
                }
                if (_xmlPaths != null)
                {
                    // Reloads from a copy because AddContent skips paths already in _xmlPaths and
                    // appends to that list; clearing first lets each file be read again, and
                    // looping over the copy avoids changing the list being enumerated.
                    List<string> xmlPathsCopy = new List<string>(_xmlPaths);
                    _xmlPaths.Clear();
                    foreach (string xmlPath in xmlPathsCopy)
                    {
                        AddContent(xmlPath);
                    }
                }
            }
        }
    }

    static public void ClearPaths()
    {
        if (_xmlPaths != null)
        {
            _xmlPaths.Clear();
        }
    }

    /// <summary>
    /// Gets a localized string.
    /// </summary>
    /// <param name="key">The key to the string to be localized</param>
    /// <returns>
    /// If key is found, localized string is returned.
    /// Otherwise, original key is returned.
    /// </returns>
    static public string GetText(string key)
    {

        string str = string.Empty;
        // TryGetValue leaves str null for a missing key, so a missing or empty entry returns the
        // key; e.g. GetText("PLAY") with no entry returns "PLAY".
        Content.TryGetValue(key, out str);
        if (string.IsNullOrEmpty(str))
        {
            return key;
        }


        return str;
    }

    private static IDictionary<string, string> _content = new Dictionary<string, string>();
    static private IDictionary<string, string> Content
    {
        get { return _content; }
    }

    static private void AddContent(XmlNode xNode)
    {
        foreach (XmlNode key in xNode.ChildNodes)
        {
            if (key.LocalName.ToLower() == "textkey")
            {
                // A textkey element with no name attribute makes GetNamedItem return null, and
                // this line then throws.
                string keyText = key.Attributes.GetNamedItem("name").Value;
                string txt = string.Empty;
                string defaultStr = string.Empty;
                foreach (XmlNode value in key)
                {
                    txt = value.InnerText;
                    // The English text acts as a fallback only if it appears before the
                    // current-language child, since the loop stops at that match. For example,
                    // with PLAY defined as <en>Play</en><fr></fr> and language fr, "Play" is
                    // stored; with no fr child nothing is stored, so GetText returns "PLAY".
                    if (value.LocalName == "en")
                    {
                        defaultStr = !string.IsNullOrEmpty(txt) ? txt : keyText;
                    }
                    if (value.LocalName.ToLower() == _language.ToLower())
                    {
                        // Removing the old entry first lets a later file override the same key
                        // instead of making Add throw.
                        if (_content.ContainsKey(keyText))
                        {
                            _content.Remove(keyText);
                        }
                        _content.Add(keyText, !string.IsNullOrEmpty(txt) ? txt : defaultStr);

                        break;
                    }
                }
            }
        }
    }

    private static List<string> _xmlPaths = new List<string>();
    static public bool Overridden = false;
    static public bool UnsupportedLanguage = false;
    static public bool Initialized = false;

    /// <summary>
    ///  Used to merge new xml files with the existing content.
    /// </summary>
    static public void AddContent(string xmlPath)
    {
        if (!File.Exists(xmlPath))
        {
            return;
        }
        //Avoid adding the same XML twice.
        if (_xmlPaths.Contains(xmlPath))
        {
            return;
        }
        _xmlPaths.Add(xmlPath);
        XmlDocument xDoc = new XmlDocument();
        // With no resolver, Load does not fetch external DTDs or entities referenced by the file.
        xDoc.XmlResolver = null;
        xDoc.Load(xmlPath);
        if (xDoc == null)
        {
            return;
        }

        // Takes the document's second top-level node, which is the root element when an XML
        // declaration comes first, and passes its first child, which should contain the textkey
        // elements.
        XmlNode xNode = xDoc.ChildNodes.Item(1).ChildNodes.Item(0);
        AddContent(xNode);
    }

    static public void AddContent(string xmlPath, string xmlResource)
    {
        // The bundled copy always replaces any file already at xmlPath.
        if (File.Exists(xmlPath))
        {
            Debug.Log("clearing file");
            File.Delete(xmlPath);      
        }

        //need to strip off text
        xmlResource = System.IO.Path.GetFileName(xmlResource).Replace(".xml", string.Empty);
        
        
        // Resources.Load takes a bare name, so the path has been cut to its file name without
        // ".xml": "common-code-git/Resources/LocalizedText.xml" becomes "LocalizedText".
        TextAsset txtAsset = Resources.Load(xmlResource) as TextAsset;

        if (txtAsset != null)
        {
            StreamWriter sw = File.CreateText(xmlPath);
            sw.Write(txtAsset.text);
            sw.Close();
        }
        else
        {
            // A missing resource is only written to the console; the file has already been
            // deleted, so nothing is loaded for this path.
            System.Console.WriteLine("Error Loading: " + xmlResource);
            return;
        }

        AddContent(xmlPath);
    }
}
