// Plays Office's smart-tag engine (Word) for VALTETIA.OfficeSmartTag: creates the recogniser and
// the action, hands a paragraph to Recognize2 with the host's own site and property bags, then
// asks the action for the verbs and captions of each tag and invokes the call verb on one.
// Usage: SmartTagHost.exe <AIE server url> [paragraph] [document language LCID, default 2057 en-GB]
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Microsoft.Office.Interop.SmartTag;
using Microsoft.Win32;
using VALTETIA.Common;
using VALTETIA.CustomConfiguration;
using VALTETIA.OfficeSmartTag;

class Bag : ISmartTagProperties
{
    public Dictionary<string, string> Values = new Dictionary<string, string>();
    public void Write(string key, string value) { Values[key] = value; }
    public string get_Read(string key) { string v; return Values.TryGetValue(key, out v) ? v : null; }
}

class Tag { public string Name; public int Start; public int Length; public Bag Bag; }

class Site : ISmartTagRecognizerSite2
{
    public List<Tag> Tags = new List<Tag>();
    public ISmartTagProperties GetNewPropertyBag() { return new Bag(); }
    public void CommitSmartTag2(string name, int start, int length, ISmartTagProperties properties)
    {
        Tags.Add(new Tag { Name = name, Start = start, Length = length, Bag = (Bag)properties });
    }
}

class Program
{
    const string App = "Word.Application";

    static void Main(string[] args)
    {
        string serverUrl = args.Length > 0 ? args[0] : "http://127.0.0.1:8085";
        string text = args.Length > 1 ? args[1] :
            "Ring Alice on 020 7946 0958 or +44 161 496 0123, the New York office on +1 212 555 0147, or mail alice@example.com.";
        int lcid = args.Length > 2 ? int.Parse(args[2]) : 2057;

        // The administrator's part: a custom configuration naming the call server, pointed at by
        // the Office add-in's CustomConfiguration registry value.
        string file = Path.Combine(Path.GetTempPath(), "valtetia-office.resources");
        ConfigurationWriter writer = new ConfigurationWriter();
        writer.AddItem(new ServerConfigItem(serverUrl));
        writer.CreateResource(file);
        using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ApplicationData.OfficeAddin.Registry))
        {
            key.SetValue(ApplicationData.RegistryElement.CustomConfiguration.ToString(), file);
        }

        // The engine's part.
        ISmartTagRecognizer recogniser = (ISmartTagRecognizer)Activator.CreateInstance(typeof(SmartTagRecognizer));
        ISmartTagAction action = (ISmartTagAction)Activator.CreateInstance(typeof(SmartTagAction));
        ((ISmartTagRecognizer2)recogniser).SmartTagInitialize(App);
        ((ISmartTagAction2)action).SmartTagInitialize(App);
        Console.WriteLine("Recogniser " + recogniser.ProgId + ", action " + action.ProgId);

        Site site = new Site();
        ((ISmartTagRecognizer2)recogniser).Recognize2(text, IF_TYPE.IF_TYPE_PARA, lcid, site, App, null);
        Console.WriteLine("Text: " + text);
        Console.WriteLine("Document language (LCID): " + lcid);
        Console.WriteLine(site.Tags.Count + " tag(s) committed");

        foreach (Tag tag in site.Tags)
        {
            string tagText = text.Substring(tag.Start - 1, tag.Length);
            Console.WriteLine("  {0} start={1} length={2} '{3}' CallElement={4}",
                tag.Name, tag.Start, tag.Length, tagText, tag.Bag.get_Read("VALTETIA.OfficeSmartTag.CallElement"));
            for (int i = 1; i <= action.get_VerbCount(tag.Name); i++)
            {
                int verb = action.get_VerbID(tag.Name, i);
                Console.WriteLine("    verb {0} {1}: '{2}'", verb, action.get_VerbNameFromID(verb),
                    ((ISmartTagAction2)action).get_VerbCaptionFromID2(verb, App, lcid, tag.Bag, tagText, null, null));
            }
        }

        if (site.Tags.Count > 0)
        {
            Tag first = site.Tags[0];
            Console.WriteLine("Invoking verb 1 on '" + text.Substring(first.Start - 1, first.Length) + "'");
            ((ISmartTagAction2)action).InvokeVerb2(1, App, null, first.Bag, text.Substring(first.Start - 1, first.Length), null, lcid);
            // The dispatcher dials on a pool thread; give it time before the host goes away.
            Thread.Sleep(5000);
        }
    }
}
