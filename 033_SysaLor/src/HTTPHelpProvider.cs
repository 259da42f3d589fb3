/*
 * Serves help pages from a zip archive over a local HTTP listener on a background thread. Start
 * resets state through Stop, loads the archive's entry names into a name-to-index map, binds the
 * first free port it can find and hands the listener to RunServer. RunServer filters each request
 * and passes it to ProcessRequest, which either sends an archive entry or builds a page (content
 * list, info, search) inside the shared HTML template. The archive, the name map and the search
 * provider are shared between threads and guarded by resourceLock. Stop must end the request
 * thread before the archive is closed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security;
using System.Text;
using System.Threading;

namespace SysaLor
{
	class HTTPHelpProvider
	{
		const string PageTemplateFileName = "page-template.html";
		const int ERROR_ACCESS_DENIED = 5;
		const int ERROR_SHARING_VIOLATION = 0x20;
		const int ERROR_ALREADY_EXISTS = 183;
		const int PrimaryPort = 49505;
		const int SecondaryPort = 49506;
		const int ERROR_OPERATION_ABORTED = 995;
		
		/// <summary>
		/// Guards zipFile, files and the creation of searchProvider, which the request thread and
		/// Start/Stop both touch.
		/// </summary>
		readonly object resourceLock = new object();
		/// <summary>
		/// Overwritten on every port attempt in StartListening, so after a successful start it
		/// holds the prefix that is actually bound.
		/// </summary>
		string prefixName;
		HttpListener listener;
		Thread serverThread;
		readonly ZipFile zipFile = new ZipFile();
		/// <summary>
		/// Maps each archive entry name to its index; lookups ignore case, so a request for
		/// "Index.HTML" finds "index.html".
		/// </summary>
		readonly Dictionary<string, int> files = new Dictionary<string, int>(StringComparer.InvariantCultureIgnoreCase);
		readonly MimeTypesProvider mimeTypes = new MimeTypesProvider();
		/// <summary>
		/// Null until a search page first needs it, then built from the open archive.
		/// </summary>
		SearchProvider searchProvider;
		/// <summary>
		/// Set by RunServer from the listener's first prefix; every generated page uses it as its
		/// base href.
		/// </summary>
		Uri serverBaseUri;

		/// <summary>
		/// Null until Start has bound a prefix.
		/// </summary>
		public string ServerUri { get { return prefixName; } }

		/// <summary>
		/// Filled on first use by GetTemplatePage and reused after that.
		/// </summary>
		string pageTemplate;
		/// <summary>
		/// Used when the archive has no readable template; the page builders fill both
		/// placeholders.
		/// </summary>
		const string BackupPageTemplate = @"<!doctype html>
<html>
<head>
<%head-content%>
</head>
<body>
<%body-content%>
</body>
</html>";
		// Example of search page HTML code:
		//    <p>You are here: <a href="start.htm">Start</a> &raquo; <a href="search.htm">Search</a></p>
		//    
		//    <div style="padding: 20px; padding-top: 50px; padding-bottom: 100px;">
		//            <form action="search" method="get">
		//                  Search for: <input style="width: 700px;" type="text" name="q" value="" /><input type="submit" value="Search" /><br />
		//            </form>
		//    </div>
		//
		//    <hr style="margin-top: 20px; margin-bottom: 15px;" />
		//    <h2>Search results for &quot;opening&quot;:</h2>
		//    
		//    <div class="result_item">
		//      <p class="result_title"><a href="archive/ocl-morph-advanced-hat.htm">Morphological Advanced Hat Transform</a></p>
		//      <p class="result_brief">Calculate the difference between the dilation and the opening of an image.<br/></p>
		//      <p class="result_path">5 - OpenCL tools / 5.2.6 - Advanced morphology / archive</p>
		//    </div>
		const string WaitForSearchPage =
@"
<p style=""margin: 100px 5px 100px 40px"" id=""LoadingText"">Preparing search.</p>
<script>
    function animate()
    {
        var p = document.getElementById(""LoadingText"");
        p.textContent = p.textContent + ""."";
    }
    setInterval(animate, 600);
</script>
";
		/// <summary>
		/// Added only when results are shown; it styles the markup built from
		/// SearchResultItemPattern.
		/// </summary>
		const string SearchPageStyles =
@"
<style>
    div.result_item { display: block; background-color: White; margin: 4px 15px 14px 4px; padding: 4px; width: 620px; }
    p.result_title { margin: 1px; }
    p.result_title a { font-size: 18px !important; }
    p.result_brief { font-size: 13px !important; color: #454545 !important; margin: 1px; text-align: left !important; }    
    p.result_path { font-size: 12px !important; color: #B5B5B5 !important; margin: 1px; }
</style>
";

		/// <summary>
		/// Slots: {0} absolute link, {1} title markup already escaped by the caller, {2} escaped
		/// brief, {3} escaped path without its extension.
		/// </summary>
		const string SearchResultItemPattern =
@"<div class=""result_item"">
  <p class=""result_title""><a href=""{0}"">{1}</a></p>
  <p class=""result_brief"">{2}</p>
  <p class=""result_path"">{3}</p>
</div>
";

		/// <summary>
		/// Loads the template from the archive once and caches it. A missing entry, a read failure
		/// or empty content all fall back to BackupPageTemplate, which is cached too, so later
		/// calls skip the archive.
		/// </summary>
		string GetTemplatePage()
		{
			if (string.IsNullOrEmpty(pageTemplate))
			{
				try
				{
					// The archive reader is shared with Start and Stop on another thread, so it is
					// read under the lock.
					lock (resourceLock)
					{
						int index = zipFile.FindFile(PageTemplateFileName);
						if (index > -1)
						{
							pageTemplate = Encoding.UTF8.GetString(zipFile.LoadFile(index));
						}
					}
				}
				catch
				{
					pageTemplate = null;
				}

				if (string.IsNullOrEmpty(pageTemplate))
				{
					pageTemplate = BackupPageTemplate;
				}
			}

			return pageTemplate;
		}

		/// <summary>
		/// Splits a query string into a map. Only the first occurrence of each key is kept, and a
		/// pair is skipped unless it splits into exactly two parts around '=' and has a non-blank
		/// key and value. For "?q=a+b&amp;q=c&amp;x&amp;y=" the result is {q: "a b"}. '+' becomes a
		/// space before percent-decoding, so "%2B" still gives a literal plus. Keys are compared
		/// case-sensitively.
		/// </summary>
		Dictionary<string, string> ParseQuery(string s)
		{
			var r = new Dictionary<string, string>();
			if (string.IsNullOrWhiteSpace(s))
				return r;

			s = s.TrimStart('?');
			foreach (var pair in s.Split('&'))
			{
				if (string.IsNullOrWhiteSpace(pair))
					continue;
				var parts = pair.Split('=');
				if (parts.Length != 2)
					continue;
				var key = Uri.UnescapeDataString(parts[0].Replace('+', ' ')).Trim();
				var value = Uri.UnescapeDataString(parts[1].Replace('+', ' '));;
				if (string.IsNullOrWhiteSpace(key) || string.IsNullOrWhiteSpace(value))
					continue;
				if (r.ContainsKey(key))
					continue;
				r.Add(key, value);
			}

			return r;
		}
		/// <summary>
		/// Sends the whole page in one non-chunked write with an exact Content-Length and no-cache,
		/// then closes the response; nothing may be written to it afterwards.
		/// </summary>
		void ResponseWithPage(HttpListenerResponse response, int code, string pageContent)
		{
			var content = Encoding.UTF8.GetBytes(pageContent);

			response.StatusCode = code;
			response.ContentType = string.Format("text/html; charset=utf-8");
			response.Headers["Cache-control"] = "no-cache";
			response.ContentLength64 = content.Length;
			response.SendChunked = false;

			response.OutputStream.Write(content, 0, content.Length);
			response.OutputStream.Close();
			response.Close();
		}

		/// <summary>
		/// Every generated page goes through here, including 200 pages. The base element makes
		/// relative links in the body resolve against the server root, whatever the request path
		/// was.
		/// </summary>
		void ResponseWithError(HttpListenerResponse response, int code, string errorTitle, string errorContent)
		{
			string headContent = string.Format("<base href=\"{0}\" /><title>{1}</title>", serverBaseUri.AbsoluteUri, errorTitle);
			string pageContent = GetTemplatePage()
				.Replace("<%head-content%>", headContent)
				.Replace("<%body-content%>", errorContent);
			ResponseWithPage(response, code, pageContent);
		}

		/// <summary>
		/// Answers with a 404 page that links to the local start page and to the same relative name
		/// under an online documentation root.
		/// </summary>
		void ResponseDocumentMissing(HttpListenerResponse response, string fileName)
		{
			Uri docsOnlineHome = new Uri("http://docs.example/current/studio/");
			Uri serverHomePage = new Uri(serverBaseUri, "index.html");
			Uri docsOnlineCheck = new Uri(docsOnlineHome, fileName);
			string errorContent = string.Format(
				"<h1>File not found</h1><p>Document \"{0}\" is not available in help content.</p><ul><li>Click <a href=\"{1}\">here</a>, to return to start page.</li><li>Click <a href=\"{2}\">here</a>, to check for file online.</li></ul>",
				SecurityElement.Escape(fileName),
				serverHomePage.AbsoluteUri,
				docsOnlineCheck.AbsoluteUri);
			ResponseWithError(response, 404, "File not found", errorContent);
		}

		/// <summary>
		/// Lists every archive entry ending in .htm or .html, sorted ignoring case. Each entry is
		/// linked by its absolute URI and labelled with its name minus the extension, so
		/// "start.htm" shows as "start".
		/// </summary>
		void ResponseWithBrowsePage(HttpListenerResponse response)
		{
			// browse all files looking for HTML pages:
			var list = new List<string>();
			// The map is read under the lock because Stop clears it from another thread.
			lock (resourceLock)
			{
				foreach (var name in files.Keys)
				{
					var ext = Path.GetExtension(name).ToLower().Trim();
					if (ext == ".htm" || ext == ".html")
					{
						list.Add(name);
					}
				}
			}
			list.Sort(StringComparer.InvariantCultureIgnoreCase);
			// create list:
			var sb = new StringBuilder();
			sb.AppendLine("<ul>");
			foreach (var name in list)
			{
				var uri = new Uri(serverBaseUri, name);
				sb.AppendFormat("<li><a href=\"{0}\">{1}</a></li>", uri.AbsoluteUri, SecurityElement.Escape(name.Substring(0, name.LastIndexOf('.'))));
			}
			sb.AppendLine("</ul>");

			ResponseWithError(response, (int)HttpStatusCode.OK, "Content", sb.ToString());
		}

		/// <summary>
		/// Sends a placeholder page whose meta refresh reloads the same URL after one second, which
		/// repeats the search request.
		/// </summary>
		void ResponseSearchLoading(HttpListenerResponse response)
		{
			string headContent =
				string.Format("<base href=\"{0}\" />\r\n", serverBaseUri.AbsoluteUri)
				+ "<title>Search - TallaRo Help</title>\r\n"
				+ "<meta http-equiv=\"refresh\" content=\"1\"\\>";
			string pageContent = GetTemplatePage()
				.Replace("<%head-content%>", headContent)
				.Replace("<%body-content%>", WaitForSearchPage);
			ResponseWithPage(response, (int)HttpStatusCode.OK, pageContent);
		}
		
		/// <summary>
		/// Builds the search form and, when a query is given, its results. The first non-empty
		/// query sends the loading page and then builds the provider before returning, so the
		/// refreshed request finds the provider ready. An empty query only shows the form. A debug
		/// value of "yes" or "true", in any case, adds per-result scores, the generation time and a
		/// hidden field that keeps debug on across submits.
		/// </summary>
		void ResponseWithSearchPage(HttpListenerRequest request, HttpListenerResponse response)
		{
			int startTC = Environment.TickCount;
			
			var query = ParseQuery(request.Url.Query);
			string q;
			if (!query.TryGetValue("q", out q))
				q = null;
			if (q == null)
				q = string.Empty;
			else
				q = q.Trim();
			
			// The provider is checked without the lock first; the second check under the lock
			// keeps two requests from both building it.
			if (!string.IsNullOrEmpty(q) && searchProvider == null)
			{
				// show 'wait for search provider... page
				ResponseSearchLoading(response);
				// load resources
				lock (resourceLock)
				{
					if (searchProvider == null)
					{
						// create the search provider:
						searchProvider = new SearchProvider(zipFile);
					}
				}
				// No results are produced on this request, because the loading page has already
				// been sent and closed.
				return;
			}
			
			bool debugConfiguration = false;
			if (query.ContainsKey("debug"))
			{
				string s = query["debug"].ToLower();
				debugConfiguration = s == "yes" || s == "true";
			}

			var sb = new StringBuilder();
			// These breadcrumb links are relative and resolve through the page's base href.
			sb.AppendLine("<p>You are here: <a href=\"index.html\">Start</a> &raquo; <a href=\"search\">Search</a></p>").AppendLine();
			// With an empty query, extra padding surrounds the lone form; otherwise the padding is
			// dropped to make room for the results.
			if (string.IsNullOrEmpty(q))
			{
				sb.AppendLine("<div style=\"padding: 20px; padding-top: 50px; padding-bottom: 100px;\">");
			}
			else
			{
				sb.Append(SearchPageStyles);
				sb.AppendLine("<div style=\"padding: 20px; padding-top: 0px; padding-bottom: 0px;\">");
			}
			sb.AppendLine("    <form action=\"search\" method=\"get\">");
			sb.AppendFormat("        Search for: <input style=\"width: 700px;\" type=\"text\" name=\"q\" value=\"{0}\" /><input type=\"submit\" value=\"Search\" /><br />", SecurityElement.Escape(q)).AppendLine();
			if (debugConfiguration)
			{
				sb.AppendLine("        <input type=\"hidden\" name=\"debug\" value=\"yes\" />");
			}
			sb.AppendLine("    </form>");
			sb.AppendLine("</div>");

			if (!string.IsNullOrEmpty(q))
			{
				sb.AppendLine("<hr style=\"margin-top: 20px; margin-bottom: 15px;\" />");
				sb.AppendFormat("<h2>Search results for &quot;{0}&quot;:</h2>", SecurityElement.Escape(q)).AppendLine();
				// Search for documents:
				var list = searchProvider.PerformSearch(q);
				if (list == null || list.Count == 0)
				{
					sb.AppendLine("<p>No results found.</p>");
				}
				else
				{
					foreach (var item in list)
					{
						if (debugConfiguration)
						{
							sb.AppendFormat("<p>Score: {0}</p>\r\n", item.Score);
						}
						sb.Append(CreateSearchResultItem(item.Doc));
					}
				}

				// show generation time:
				if (debugConfiguration)
				{
					// The difference of the two tick counts is in milliseconds; a start of 1000
					// and a current count of 1042 give 42ms.
					int milliseconds = Environment.TickCount - startTC;
					sb.AppendFormat("<p><small>Generated in: {0}ms.</small></p>", milliseconds).AppendLine();
				}
			}

			ResponseWithError(response, (int)HttpStatusCode.OK, "Search - TallaRo Help", sb.ToString());
		}

		/// <summary>
		/// Builds one result. The link is the document path resolved against the server base, and
		/// the title is bold, with the category in small text when one is present. The shown path
		/// has its final extension cut off, so "archive/x.htm" shows as "archive/x".
		/// </summary>
		string CreateSearchResultItem(SearchProvider.Document doc)
		{
			Uri uri = new Uri(serverBaseUri, doc.Path);
			string title;
			if (string.IsNullOrEmpty(doc.CategoryName))
			{
				title = string.Format("<strong>{0}</strong>", SecurityElement.Escape(doc.Title));
			}
			else
			{
				title = string.Format("<strong>{0}</strong> <small>({1})</small>", SecurityElement.Escape(doc.Title), doc.CategoryName);
			}
			return string.Format(
				SearchResultItemPattern,
				uri.AbsoluteUri,
				title,
				SecurityElement.Escape(doc.Brief),
				SecurityElement.Escape(doc.Path.Substring(0, doc.Path.LastIndexOf('.'))));
		}
		
		/// <summary>
		/// Lists every indexed document sorted by lowercase title. It builds the provider on demand
		/// with the same double-checked lock as the search page, but without a loading page.
		/// </summary>
		void ResponseWithSearchAllResults(HttpListenerRequest request, HttpListenerResponse response)
		{
			if (searchProvider == null)
			{
				// load resources
				lock (resourceLock)
				{
					if (searchProvider == null)
					{
						// create the search provider:
						searchProvider = new SearchProvider(zipFile);
					}
				}
			}
			var sb = new StringBuilder();
			sb.Append(SearchPageStyles);
			IList<SearchProvider.Document> documents = searchProvider.AllDocuments;
			// Pool size sums the characters of each body and lowercase title and prints them with
			// a B suffix; documents of 100+10 and 50+5 characters give 165B.
			sb.AppendFormat("<p>Documents in base: {0:N0}, search pool size: {1:N0}B</p>", documents.Count, documents.Sum(d => d.Body.Length + d.LowercaseTitle.Length)).AppendLine();
			foreach (var doc in searchProvider.AllDocuments.OrderBy(d => d.LowercaseTitle))
			{
				sb.Append(CreateSearchResultItem(doc));
			}


			ResponseWithError(response, (int)HttpStatusCode.OK, "Search - All Results", sb.ToString());
		}

		/// <summary>
		/// Shows the entry assembly version, the base URI's local path and the latest modification
		/// date among all archive entries; an empty archive gives DateTime.MinValue's date.
		/// </summary>
		void ResponseWithInfoPage(HttpListenerResponse response)
		{
			// get version of product:
			Version version = Assembly.GetEntryAssembly().GetName().Version;
			// determine the most recent modification time of all help files:
			DateTime lastModificationTime = DateTime.MinValue;
			lock (resourceLock)
			{
				for (int i = 0, c = zipFile.FilesCount; i < c; ++i)
				{
					DateTime fileDate = zipFile.GetFileDate(i);
					if (fileDate > lastModificationTime)
					{
						lastModificationTime = fileDate;
					}
				}
			}
			// prepare the info page.
			StringBuilder sb = new StringBuilder();
			sb.Append("<h3>SysaLor</h3>");
			sb.AppendFormat("<p>Product version: {0}</p>", version);
			sb.AppendFormat("<p>Product help path: {0}</p>", serverBaseUri.LocalPath);
			sb.AppendFormat("<p>Help last modification: {0:d}</p>", lastModificationTime);
			// send response:
			ResponseWithError(response, (int)HttpStatusCode.OK, "Help info", sb.ToString());
		}

		/// <summary>
		/// Maps a request to an archive entry or a generated page. An empty path below the base
		/// means index.html, and two internal files are refused with 403. Known entries honour
		/// If-Modified-Since and are otherwise sent whole with a MIME type and a cache lifetime.
		/// Unknown names fall through to the content, info, search and search-show-all pages, then
		/// to a 404 page or an empty 404.
		/// </summary>
		void ProcessRequest(HttpListenerRequest request, HttpListenerResponse response)
		{
			// calculate path relatively to prefix path
			var rootPath = serverBaseUri.AbsolutePath;
			var requestPath = request.Url.AbsolutePath;
			// The exception thrown here becomes a 500 page in RunServer.
			if (!requestPath.StartsWith(rootPath))
			{
				throw new ApplicationException("Bad request URI received.");
			}

			// calculate relative URL 
			var url = Uri.UnescapeDataString(requestPath.Substring(rootPath.Length)).Trim().Replace('/', Path.DirectorySeparatorChar);
			if (string.IsNullOrEmpty(url))
			{
				url = "index.html";
			}

			// check if this is a special file
			if (url == PageTemplateFileName || url == "categories-def.xml")
			{
				ResponseWithError(response, (int)HttpStatusCode.Forbidden, "Forbidden", "<p>Access to this file is forbidden.</p>");
				return;
			}

			int index;
			DateTime fileDate;

			// The index and the date are read together under the lock, so both come from the same
			// archive state.
			lock (resourceLock)
			{
				if (!files.TryGetValue(url, out index))
				{
					index = -1;
					fileDate = DateTime.MinValue;
				}
				else
				{
					fileDate = zipFile.GetFileDate(index);
				}
			}

			if (index < 0)
			{
				// no file with the specified name.
				if (url == "content")
				{
					ResponseWithBrowsePage(response);
					return;
				}

				if (url == "info")
				{
					ResponseWithInfoPage(response);
					return;
				}

				if (url == "search")
				{
					ResponseWithSearchPage(request, response);
					return;
				}
				
				if (url == "search-show-all")
				{
					ResponseWithSearchAllResults(request, response);
					return;
				}

				// Clients that accept any text/ type get the HTML 404 page; other requests, such
				// as image requests, get an empty 404.
				if (request.AcceptTypes != null)
				{
					// check if text-html is expected:
					if (request.AcceptTypes.Any(type => type.StartsWith("text/")))
					{
						ResponseDocumentMissing(response, url);
						return;
					}
				}

				// send plain 404:
				response.ContentLength64 = 0L;
				response.SendChunked = false;
				response.StatusCode = (int)HttpStatusCode.NotFound;
				response.Close();
				return;
			}

			// check if the client has a current version of the requested resource:
			var lastModified = request.Headers["If-Modified-Since"];
			DateTime lastModifiedDT;

			// The header is parsed with the current culture; if it cannot be parsed it is ignored
			// and the full file is sent.
			if (!string.IsNullOrEmpty(lastModified)
				&& DateTime.TryParse(lastModified, DateTimeFormatInfo.CurrentInfo, DateTimeStyles.RoundtripKind, out lastModifiedDT)
				)
			{
				if (lastModifiedDT.Kind == DateTimeKind.Local)
				{
					lastModifiedDT = lastModifiedDT.ToUniversalTime();
				}

				// Answers 304 when the client's date is in the past and the file is less than one
				// second newer than it. A file dated 10:00:00.6 against a header of 10:00:00
				// differs by 0.6 seconds and gets a 304; the slack covers the whole-second
				// precision of the header.
				if (lastModifiedDT < DateTime.UtcNow
					&& (fileDate - lastModifiedDT).TotalSeconds < 1.0
					)
				{
					response.StatusCode = (int)HttpStatusCode.NotModified;
					response.Close();
					return;
				}
			}

			// get resource contents:
			byte[] content;
			try
			{
				lock (resourceLock)
				{
					content = zipFile.LoadFile(index);
				}
			}
			catch (Exception ex)
			{
				// The file name is added to the message; RunServer turns this exception into a 500
				// page.
				throw new Exception(string.Format("Unable to load content of file \"{0}\". {1}", url, ex.Message), ex);
			}

			// determine mime type:
			string mime = mimeTypes.GetMimeTypeOfFile(url);

			// determine cache-control header for short:
			string cacheControl;
			// Browsers recheck HTML after 15 seconds and other assets after 10 minutes.
			if (mime == "text/html")
			{
				cacheControl = "max-age=15";
			}
			else
			{
				cacheControl = "max-age=600";
			}

			// "R" produces the RFC 1123 form that clients send back in If-Modified-Since.
			string fileDateStr = fileDate.ToString("R");
			response.StatusCode = (int)HttpStatusCode.OK;
			response.ContentType = mime;
			response.Headers["Last-Modified"] = fileDateStr;
			response.Headers["Cache-control"] = cacheControl;
			response.ContentLength64 = content.Length;
			response.SendChunked = false;
			response.OutputStream.Write(content, 0, content.Length);
			response.OutputStream.Close();
			response.Close();
		}
		
		/// <summary>
		/// Request loop for the listener passed in by Start. Each request is handled to completion
		/// before the next GetContext call, so a long request, such as a search provider build,
		/// holds up the ones behind it. Requests that are not GET, not local or not below the base
		/// URI are aborted without a response.
		/// </summary>
		void RunServer(object arg)
		{
			var listener = (HttpListener)arg;

			var prefixes = new string[1];
			listener.Prefixes.CopyTo(prefixes, 0);
			serverBaseUri = new Uri(prefixes[0], UriKind.Absolute);
			for (;;)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (HttpListenerException ex)
				{
					// Error 995 comes from listener.Stop() during Stop() and ends the loop (Mono
					// gives another code, so a stopped listener ends it too); any other listener
					// error ends the thread with an exception.
					if (ex.ErrorCode == ERROR_OPERATION_ABORTED || !listener.IsListening)
						break;
					throw;
				}
				var request = context.Request;
				var response = context.Response;

				if (request.HttpMethod != "GET" || !request.IsLocal || !serverBaseUri.IsBaseOf(request.Url))
				{
					response.Abort();
					continue;
				}

				try
				{
					response.Headers["Server"] = "AVHelpServer";
					ProcessRequest(request, response);
				}
				catch (HttpListenerException)
				{
					// A failure on the connection itself aborts it instead of trying to send an
					// error page.
					response.Abort();
				}
				catch (Exception ex)
				{
					// The error page carries the escaped message and stack trace, plus a link back
					// to the start page.
					string msg = string.Format("<p>Help server internal error: {0}</p>\n<pre>\n{1}\n</pre>\n<p>Return to <a href=\"{2}\">start page</a>.</p>", SecurityElement.Escape(ex.Message), SecurityElement.Escape(ex.StackTrace), serverBaseUri.AbsoluteUri);
					try
					{
						// If the output stream is already closed, no error page can follow, so the
						// connection is aborted instead.
						if (response.OutputStream.CanWrite)
						{
							ResponseWithError(response, (int)HttpStatusCode.InternalServerError, "Help provider error", msg);
						}
						else
						{
							response.Abort();
						}
					}
					catch (Exception)
					{
						response.Abort();
					}
				}
			}
		}

		/// <summary>
		/// Joins the share name onto a localhost root with the given port. The share name needs a
		/// trailing slash, because HttpListener prefixes must end with one.
		/// </summary>
		string CreateFullPrefix(int port, string shareName)
		{
			Uri subAddress = new Uri(new Uri(string.Format("http://localhost:{0}/", port), UriKind.Absolute), shareName);
			return subAddress.AbsoluteUri;
		}

		/// <summary>
		/// Creates a new listener in the field and tries to start it on one prefix. It returns
		/// false, leaving the field null, for the three listed error codes or any exception that is
		/// not a listener exception. Other listener errors are rethrown.
		/// </summary>
		bool StartListeningOnPrefix(string prefix)
		{
			listener = new HttpListener();
			try
			{
				listener.Prefixes.Add(prefix);
				listener.Start();
			}
			catch (HttpListenerException ex)
			{
				listener.Close();
				listener = null;
				if (ex.ErrorCode == ERROR_ACCESS_DENIED || ex.ErrorCode == ERROR_SHARING_VIOLATION || ex.ErrorCode == ERROR_ALREADY_EXISTS)
				{
					return false;
				}
				throw;
			}
			catch
			{
				// Mono reports a port in use as a SocketException.
				listener.Close();
				listener = null;
				return false;
			}
			return true;
		}

		/// <summary>
		/// Tries the primary port, then the secondary, then 15 random ports from 49152 to 65533. It
		/// throws when all 17 attempts fail.
		/// </summary>
		void StartListening(string shareName)
		{
			prefixName = CreateFullPrefix(PrimaryPort, shareName);
			if (StartListeningOnPrefix(prefixName))
				return;
			prefixName = CreateFullPrefix(SecondaryPort, shareName);
			if (StartListeningOnPrefix(prefixName))
				return;
			Random rnd = new Random();
			const int tryCount = 15;
			for (int i = 0; i < tryCount; ++i)
			{
				int port = rnd.Next(49152, 65534);
				prefixName = CreateFullPrefix(port, shareName);
				if (StartListeningOnPrefix(prefixName))
					return;
			}
			throw new ApplicationException("Unable to find free local tcp port for help server.");
		}
		
		/// <summary>
		/// Must run before ServerUri is read. Stop runs first, so Start can be called again after
		/// an earlier start. The archive time zone is set before Open, falling back to a serialized
		/// zone and then the local zone. files.Add throws if two entry names differ only by case,
		/// because the map ignores case.
		/// </summary>
		public void Start(string resourceFile, string serverShareName)
		{
			Stop();
			// configure some global settings:
			try
			{
				zipFile.DefaultTimeZone = TimeZoneInfo.FindSystemTimeZoneById("Central European Standard Time");
			}
			catch
			{
				try
				{
					zipFile.DefaultTimeZone = TimeZoneInfo.FromSerializedString("Central European Standard Time;60;(UTC+01:00) Sarajevo, Skopje, Warsaw, Zagreb;Central European Standard Time;Central European Daylight Time;[01:01:0001;12:31:9999;60;[0;02:00:00;3;5;0;];[0;03:00:00;10;5;0;];];");
				}
				catch
				{
					zipFile.DefaultTimeZone = TimeZoneInfo.Local;
				}
			}

			// open zip archive
			zipFile.Open(resourceFile);
			// build file name tree for zip archive
			for (int i = 0; i < zipFile.FilesCount; ++i)
			{
				files.Add(zipFile.GetFileName(i), i);
			}

			// open new listener:
			StartListening(serverShareName);
			// start new server thread:
			serverThread = new Thread(RunServer);
			// As a background thread it does not keep the process alive on its own.
			serverThread.IsBackground = true;
			serverThread.Start(listener);
		}
		/// <summary>
		/// The order matters. Stopping the listener makes the blocked GetContext throw, so
		/// RunServer leaves its loop. The join waits up to 2.5 seconds before aborting the thread.
		/// Only after that are the listener and archive closed.
		/// </summary>
		public void Stop()
		{
			// stop listener if it is running
			if (listener != null && listener.IsListening)
			{
				listener.Stop();
			}
			// stop server thread
			if (serverThread != null)
			{
				if (!serverThread.Join(2500))
				{
#pragma warning disable 612
					serverThread.Abort();
#pragma warning restore 612
				}
				serverThread = null;
			}

			// close listener
			if (listener != null)
			{
				listener.Close();
				listener = null;
			}

			// close/release resources:
			zipFile.Close();
			files.Clear();
		}
	}
}
