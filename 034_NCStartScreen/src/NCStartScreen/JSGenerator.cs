/*
 * Builds JavaScript source strings that read or change a property or attribute of a page element
 * looked up by id. Most builders escape the value for a single-quoted literal, load the element
 * into elem and act only inside if (elem), so a missing id does nothing. The add and remove
 * builders share a snippet that edits the attribute as space-separated words.
 */
namespace NCStartScreen;

/// <summary>
/// Класс генерации строк JavaScript для браузера (CEF).
/// </summary>
internal class JSGenerator
{
	/// <summary>
	/// Example: id "t", prop "textContent" and value "It's" give var elem =
	/// document.getElementById('t');if (elem) {elem.textContent = 'It\'s';}.
	/// </summary>
	public static string SetHtmlElementPropertyById(string id, string prop, string value)
	{
		value = changeStringForScript(value);
		return
			getElementById(id, "elem") +
			"if (elem) {" +
				string.Format("elem.{0} = '{1}'", prop, value) +
			";}\n";
	}

	public static string GetHtmlElementPropertyById(string id, string prop, string varname)
	{
		return string.Format("{2} = document.getElementById('{0}').{1};\n", id, prop, varname);
	}

	public static string SetHtmlElementInnerTextById(string id, string value)
	{
		return SetHtmlElementPropertyById(id, "textContent", value);
	}

	public static string SetHtmlElementAttributeById(string id, string attr, string value)
	{
		value = changeStringForScript(value);
		return
			getElementById(id, "elem") +
			"if (elem) {" +
				string.Format("elem.setAttribute('{0}', '{1}');", attr, value) +
			"}\n";
	}

	/// <summary>
	/// Only the first space-separated occurrence of value is removed.
	/// For example, "a b a" with value "a" becomes "b a".
	/// </summary>
	public static string RemoveHtmlElementAttributeById(string id, string attr, string value)
	{
		value = changeStringForScript(value);
		return
			getElementById(id, "elem") +
			"if (elem) {" +
				string.Format("let text = elem.getAttribute('{0}');", attr) +
				removeWordFromText(value) +
				string.Format("elem.setAttribute('{0}', text);", attr) +
			"}\n";
	}

	/// <summary>
	/// Any existing copy of value is removed before the value is appended after a space, so it
	/// appears once, at the end: "a b" with "a" becomes "b a".
	/// </summary>
	public static string AddHtmlElementAttributeById(string id, string attr, string value)
	{
		value = changeStringForScript(value);
		return
			getElementById(id, "elem") +
			"if (elem) {" +
				string.Format("let text = elem.getAttribute('{0}') || '';", attr) +
				removeWordFromText(value) +
				string.Format("elem.setAttribute('{0}', text + ' ' + '{1}');", attr, value) +
			"}\n";
	}

	/// <summary>
	/// Keeps the text before the first occurrence of startstr, then appends newstr: "btn
	/// theme-dark" with startstr "theme-" and newstr "theme-light" becomes "btn theme-light".
	/// </summary>
	public static string ReplaceHtmlElementEndOfAttributeById(string id, string attr, string startstr, string newstr)
	{
		startstr = changeStringForScript(startstr);
		newstr = changeStringForScript(newstr);
		return
			getElementById(id, "elem") +
			"if (elem) {" +
				string.Format("let text = elem.getAttribute('{0}');", attr) +
				string.Format("let indx = text.indexOf('{0}');", startstr) +
				"text = text.substr(0, indx);" +
				string.Format("elem.setAttribute('{0}', text + '{1}');", attr, newstr) +
			"}\n";
	}

	public static string SetHtmlElementClassById(string id, string value)
	{
		return SetHtmlElementAttributeById(id, "class", value);
	}

	private static string getElementById(string id, string var)
	{
		return string.Format("var {0} = document.getElementById('{1}');", var, id);
	}

	/// <summary>
	/// Removes the first space-separated occurrence of value from the script variable text.
	/// </summary>
	private static string removeWordFromText(string value)
	{
		return string.Format("let parts = text.split(' '); let i = parts.indexOf('{0}'); if (i >= 0) parts.splice(i, 1); text = parts.join(' ');", value);
	}

	/// <summary>
	/// Backslashes are doubled first, because doing it later would also double the backslashes
	/// added for quotes and line breaks.
	/// </summary>
	private static string changeStringForScript(string str)
	{
		return str
			.Replace(@"\", @"\\")
			.Replace(@"'", @"\'")
			.Replace("\r", @"\r")
			.Replace("\n", @"\n");
	}
}
