/*
 * Acts as a small WebForms client over one HttpClient whose cookie container keeps the sign-in
 * cookie between requests. Every request goes through Read, which stores the final URL after
 * redirects and the page's HTML. Post rebuilds the form from that stored HTML and sends it back to
 * that URL, so each post targets the last page fetched and carries its view state. PostBack and
 * Login are built on Post.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;

namespace NetPolls.Tests
{
	/// <summary>
	/// Gets pages and posts their forms back with the fields a browser sends (view state, event
	/// validation, text boxes, checked boxes, selected options), following redirects with its cookies.
	/// </summary>
	public class Browser
	{
		readonly HttpClient client;
		/// <summary>
		/// Url and Html hold the last response. Post and Text read Html, so a Get must come before
		/// the first Post.
		/// </summary>
		public string Url;
		public string Html;

		public Browser(ProgramFixture program)
		{
			HttpClientHandler handler = new HttpClientHandler();
			handler.CookieContainer = new CookieContainer();
			client = new HttpClient(handler);
			client.BaseAddress = new Uri("http://127.0.0.1:" + program.HttpPort + "/");
		}

		public string Get(string path)
		{
			return Read(client.GetAsync(path).Result);
		}

		/// <summary>Posts the current page's form with the given fields set or added.</summary>
		public string Post(Dictionary<string, string> values)
		{
			Dictionary<string, string> form = Fields(Html);
			// The given values override scraped fields of the same name or add new ones, such as
			// the clicked button's name, from which WebForms raises that button's Click event.
			foreach (KeyValuePair<string, string> value in values) form[value.Key] = value.Value;
			return Read(client.PostAsync(Url, new FormUrlEncodedContent(form)).Result);
		}

		/// <summary>Posts back a link button's event, as its javascript:__doPostBack link does.</summary>
		public string PostBack(string target)
		{
			// Only __EVENTTARGET is added. __EVENTARGUMENT goes along only if the page has it as a
			// hidden field, with its scraped value.
			return Post(new Dictionary<string, string> { { "__EVENTTARGET", target } });
		}

		public string Login(string user = "admin", string password = "netpolls")
		{
			Get("login.aspx");
			return Post(new Dictionary<string, string> {
				{ "LoginTextBox", user }, { "PasswordTextBox", password }, { "ValidateCredentialsButton", "Sign in" } });
		}

		string Read(HttpResponseMessage response)
		{
			// After automatic redirects the request message holds the final address, which callers
			// parse for ids.
			Url = response.RequestMessage.RequestUri.ToString();
			Html = response.Content.ReadAsStringAsync().Result;
			// Html is stored before the status check, so the exception message can include the
			// failing page's text.
			if (!response.IsSuccessStatusCode)
				throw new Exception((int)response.StatusCode + " from " + Url + ": " + Text);
			return Html;
		}

		/// <summary>The page's text without tags and with single spaces.</summary>
		public string Text
		{
			// Tags become spaces before decoding so neighbouring cells stay separate words:
			// <td>Tea</td><td>0</td> reads " Tea 0 ".
			get { return Regex.Replace(WebUtility.HtmlDecode(Regex.Replace(Html, "<[^>]+>", " ")), @"\s+", " "); }
		}

		static Dictionary<string, string> Fields(string html)
		{
			Dictionary<string, string> fields = new Dictionary<string, string>();
			foreach (Match input in Regex.Matches(html, "<input[^>]*>"))
			{
				string name = Attribute(input.Value, "name");
				// An input with no type attribute counts as a text box.
				string type = Attribute(input.Value, "type") ?? "text";
				if (name == null) continue;
				// Buttons and unchecked boxes are left out. The "checked" test matches that word
				// anywhere in the tag, and a checked box without a value posts "on".
				if (type == "hidden" || type == "text" || type == "password" || (type == "checkbox" && input.Value.Contains("checked")))
					fields[name] = WebUtility.HtmlDecode(Attribute(input.Value, "value") ?? (type == "checkbox" ? "on" : ""));
			}
			foreach (Match select in Regex.Matches(html, "<select[^>]*name=\"([^\"]+)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
			{
				// The selected option wins, otherwise the first option is used. The pattern
				// expects selected to come before value, as in <option selected="selected"
				// value="2">.
				Match option = Regex.Match(select.Groups[2].Value, "<option[^>]*selected[^>]*value=\"([^\"]*)\"");
				if (!option.Success) option = Regex.Match(select.Groups[2].Value, "<option[^>]*value=\"([^\"]*)\"");
				if (option.Success) fields[select.Groups[1].Value] = WebUtility.HtmlDecode(option.Groups[1].Value);
			}
			return fields;
		}

		static string Attribute(string tag, string name)
		{
			// Requiring whitespace before the attribute name keeps, for example, "type" from
			// matching inside "data-type".
			Match value = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"");
			return value.Success ? value.Groups[1].Value : null;
		}
	}
}
