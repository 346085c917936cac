// Stand-in for Internet Explorer's ActiveX browser control (AxSHDocVw.AxWebBrowser) and its
// document interface (mshtml.IHTMLDocument2), which exist only on Windows. It renders nothing:
// it holds only the members that Form1 calls and shows the written HTML as plain text.
using System.ComponentModel;
using System.Windows.Forms;

namespace mshtml
{
	public interface IHTMLDocument2
	{
		void clear();
		void write(object[] psarray);
		void close();
	}
}

namespace AxSHDocVw
{
	public class AxWebBrowser : TextBox, ISupportInitialize, mshtml.IHTMLDocument2
	{
		public AxWebBrowser()
		{
			Multiline = true;
			ReadOnly = true;
			ScrollBars = ScrollBars.Both;
		}

		public AxHost.State OcxState
		{
			get { return null; }
			set { }
		}

		// The control is its own document; every navigation starts a blank one.
		public object Document
		{
			get { return this; }
		}

		public void Navigate(string url, ref object flags, ref object targetFrameName, ref object postData, ref object headers)
		{
			clear();
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}

		public void clear()
		{
			Text = "";
		}

		public void write(object[] psarray)
		{
			foreach (object part in psarray)
			{
				Text += part;
			}
		}

		public void close()
		{
		}
	}
}
