/*
 * Runs an HttpListener on a free loopback port, with a background thread that answers one request
 * at a time until Dispose closes the listener. Page stores HTML under a path. Every request is
 * logged as one line and answered with its stored page or, if there is none, an echo table.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace WebExtractor.Tests
{
	/// <summary>
	/// A web site on 127.0.0.1 for the tests: it serves the pages it is given by path, and
	/// answers any other path with a table of the request's method, query and body.
	/// </summary>
	public class TestSite : IDisposable
	{
		private HttpListener listener = new HttpListener();
		private Hashtable pages = new Hashtable();
		public string root;
		public ArrayList requests = ArrayList.Synchronized(new ArrayList());

		public TestSite()
		{
			// Port 0 lets the system pick a free port, which is read and then released for the
			// listener.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			root = "http://127.0.0.1:" + port + "/";
			listener.Prefixes.Add(root);
			listener.Start();
			Thread serve = new Thread(Serve);
			// A background thread does not keep the test process alive.
			serve.IsBackground = true;
			serve.Start();
		}

		public string Page(string path, string html)
		{
			pages[path] = html;
			return root + path;
		}

		private void Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					// GetContext throws once Dispose closes the listener, and that ends the
					// thread.
					context = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				// Keys in pages have no leading slash, and AbsolutePath leaves out the query.
				string path = context.Request.Url.AbsolutePath.TrimStart('/');
				string body = new StreamReader(context.Request.InputStream).ReadToEnd();
				// Fields are joined by single spaces, so a POST with no query reads "POST post.cgi
				// " followed by a second space and then the body.
				string request = context.Request.HttpMethod + " " + path + " " + context.Request.Url.Query + " " + body;
				requests.Add(request);
				string reply = (string)pages[path];
				if (reply == null)
				{
					reply = "<table><tr><td>" + request + "</td></tr></table>";
				}
				byte[] bytes = Encoding.UTF8.GetBytes(reply);
				// The length is set before writing, and Close sends the response.
				context.Response.ContentLength64 = bytes.Length;
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
		}

		public void Dispose()
		{
			// Later connections then fail, which the tests use for a site that is gone.
			listener.Close();
		}
	}
}
