/*
 * Shared names and lists for scanning pages: the wrapper tag, class and attribute placed around
 * matched numbers, the tag names, element ids and hosts to leave alone, a pattern that strips
 * wrapper markup from text, and the ids and formats used by the page script and the document lock
 * marker.
 */
using System.Collections.Generic;
namespace VALTETIA.BrowserAddin
{
	public class Constants
	{
		public const string MatchedElementTag = "avayaelement";
		public const string CallElementAttr = "GaldeviaCallElement";

		/// <summary>
		/// Matches either a wrapper's opening tag with any attributes, taken lazily up to its first
		/// '&gt;', or its closing tag.
		/// </summary>
		public static readonly string MatchedElementTagPattern =
		    string.Format("<{0}.*?>|</{1}>", Constants.MatchedElementTag, Constants.MatchedElementTag);

		/// <summary>
		/// The wrapper tag is listed lowercased, so numbers that are already wrapped are not walked
		/// again; DOM compares lowercased node names against this list.
		/// </summary>
		public static readonly List<string> ExcludedTags = new List<string>(
			new string[] {MatchedElementTag.ToLower(), "script", "button", "img", "applet", "embed", "object", "textarea",
				"select", "head", "html", "meta", "link", "title", "audio", "video", "source", "track", "canvas", "time",
				"svg", "datalist", "command"});

		public static readonly List<string> ExcludedIds = new List<string>(
			new string[] {"WzTtDiV", "WzTiTl", "WzTiTlTb", "WzTiTlI", "WzClOsE", "WzBoDy", "WzBoDyI", "WzTtShDwB", "WzTtShDwR", "WzTtIfRm", CallButtonID});

		public static readonly List<string> BlockedPages = new List<string>(new string[]
		    {
		        "www.youtube.com"
		    });

		public const string MatchedElementClass = "GaldeviaMatchedElement";
		public const string CallButtonID = "galdeviaCallButton";

		public const string DOMLock = "2F19252A-461E-49a1-A2AB-184E5DD900AB-DOM-LOCK";
		public const string DOMLockID = "avayabrowseraddinlock";

		public const string ScriptType = "JavaScript";
		public const string ACEJavaScript = "VALTETIA.BrowserAddin.Content.aceMode.js";

		public const string PointXFormat = "{0}X";
		public const string PointYFormat = "{0}Y";
	}
}
