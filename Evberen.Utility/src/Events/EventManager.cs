using System;
using System.Collections;
using System.Windows.Forms;
using Evberen.Utility.Printing;

namespace Evberen.Utility.Events
{
	/// <summary>
	/// Page router. Pages register below a parent page (null: the root); the IEventPage controls
	/// inside a registered control join below it by themselves. A url such as
	/// "basepage/home[key='v',flag]" names a path of pages: the first name is searched in the
	/// whole tree, each further one below the page before, and an empty name stands for the page
	/// before (the root at the start, whose parameters go to the pages registered at the root).
	/// The parameters in brackets go to the page they follow, with quotes removed.
	/// </summary>
	public class EventManager
	{
		public delegate void TopControlChangedHandler();

		private delegate bool UrlHandler(string url);

		/// <summary>
		/// A registered page and the pages below it
		/// </summary>
		public class PageNode
		{
			public PageNode Parent;
			public ArrayList SubNodes = new ArrayList();
			public IEventPage Page;

			public PageNode(IEventPage page)
			{
				Page = page;
			}

			public string Pagename
			{
				get { return Page == null ? "" : Page.Pagename; }
			}
		}

		private static EventManager instance = null;
		private static object syncRoot = new object();

		private PageNode root = new PageNode(null);
		private Hashtable nodes = new Hashtable();
		private PageNode top = null;
		private Parser.Parser parser = new Parser.Parser();

		/// <summary>
		/// Raised when another page comes to the top.
		/// </summary>
		public event TopControlChangedHandler topControlChanged;

		public static EventManager Instance
		{
			get
			{
				lock (syncRoot)
				{
					if (instance == null)
						instance = new EventManager();
					return instance;
				}
			}
		}

		public PageNode RootPageNode
		{
			get { return root; }
		}

		/// <summary>
		/// Registers the page below parent (null: the root), together with the pages inside it.
		/// A page registered before its parent is attached when the parent registers. A page
		/// that can be printed and has a print name is registered with the PrintManager as well.
		/// </summary>
		public void RegisterPage(IEventPage page, IEventPage parent)
		{
			lock (syncRoot)
			{
				PageNode node = GetNode(page);
				PageNode parentNode = parent == null ? root : GetNode(parent);
				if (node.Parent != null)
					node.Parent.SubNodes.Remove(node);
				else if (page is IPrintPage && !string.IsNullOrEmpty(((IPrintPage)page).PrintPageName))
					PrintManager.Instance.Register((IPrintPage)page);
				node.Parent = parentNode;
				parentNode.SubNodes.Add(node);
				if (page is Control)
					RegisterChildren((Control)page, page);
			}
		}

		private void RegisterChildren(Control control, IEventPage parent)
		{
			foreach (Control child in control.Controls)
			{
				IEventPage page = child as IEventPage;
				if (page == null)
					RegisterChildren(child, parent);
				else if (!nodes.Contains(page) || ((PageNode)nodes[page]).Parent == null)
					RegisterPage(page, parent);
			}
		}

		private PageNode GetNode(IEventPage page)
		{
			PageNode node = (PageNode)nodes[page];
			if (node == null)
			{
				node = new PageNode(page);
				nodes.Add(page, node);
			}
			return node;
		}

		/// <summary>
		/// Removes the page and the pages below it, from the PrintManager too.
		/// </summary>
		public void UnRegisterPage(IEventPage page)
		{
			lock (syncRoot)
			{
				PageNode node = (PageNode)nodes[page];
				if (node == null)
					return;
				if (top != null && GetPath(top).Contains(node))
					top = node.Parent == root ? null : node.Parent;
				if (node.Parent != null)
					node.Parent.SubNodes.Remove(node);
				Forget(node);
			}
		}

		private void Forget(PageNode node)
		{
			nodes.Remove(node.Page);
			if (node.Page is IPrintPage)
				PrintManager.Instance.UnRegister((IPrintPage)node.Page);
			foreach (PageNode sub in node.SubNodes)
				Forget(sub);
		}

		/// <summary>
		/// The pages from below the root down to node
		/// </summary>
		private ArrayList GetPath(PageNode node)
		{
			ArrayList path = new ArrayList();
			for (; node != null && node != root; node = node.Parent)
				path.Insert(0, node);
			return path;
		}

		private PageNode Find(PageNode start, string name)
		{
			Queue queue = new Queue(start.SubNodes);
			while (queue.Count > 0)
			{
				PageNode node = (PageNode)queue.Dequeue();
				if (node.Pagename == name)
					return node;
				foreach (PageNode sub in node.SubNodes)
					queue.Enqueue(sub);
			}
			return null;
		}

		/// <summary>
		/// Parses the url into its pages and their parameters; false for a malformed url or an
		/// unknown page.
		/// </summary>
		private bool Resolve(string url, ArrayList pages, ArrayList parameters)
		{
			ArrayList descs = new ArrayList();
			lock (syncRoot)
			{
				if (!parser.StartParser(url, descs))
					return false;
				PageNode node = root;
				foreach (Parser.Parser.PageDesc desc in descs)
				{
					if (desc.Pagename != "")
						node = Find(node, desc.Pagename);
					if (node == null)
						return false;
					Hashtable values = new Hashtable();
					foreach (DictionaryEntry entry in desc.Parameters)
					{
						string value = (string)entry.Value;
						if (value.Length > 1 && value.StartsWith("'") && value.EndsWith("'"))
							value = value.Substring(1, value.Length - 2);
						values[entry.Key] = value;
					}
					pages.Add(node);
					parameters.Add(values);
				}
			}
			return true;
		}

		/// <summary>
		/// Runs handler on the thread of the registered form when called from another thread.
		/// </summary>
		private bool Invoke(UrlHandler handler, string url, out bool result)
		{
			result = false;
			Control host = root.SubNodes.Count > 0 ? ((PageNode)root.SubNodes[0]).Page as Control : null;
			if (host == null || !host.IsHandleCreated || !host.InvokeRequired)
				return false;
			result = (bool)host.Invoke(handler, new object[] { url });
			return true;
		}

		private void SendParameters(PageNode node, Hashtable parameters)
		{
			if (node != root)
				node.Page.ParamPageEvent(parameters);
			else
				foreach (PageNode sub in (ArrayList)root.SubNodes.Clone())
					sub.Page.ParamPageEvent(parameters);
		}

		private void SetVisible(PageNode node, bool visible)
		{
			Control control = node.Page as Control;
			if (control != null && !(control is Form))
				control.Visible = visible;
		}

		/// <summary>
		/// Shows the page the url ends at: the pages that leave the view must approve, they are
		/// hidden, the pages of the url are shown and get the parameters. The sibling pages of the
		/// shown pages are hidden. False for a malformed url, an unknown page or a refusal.
		/// </summary>
		public bool ShowPage(string url)
		{
			bool result;
			if (Invoke(new UrlHandler(ShowPage), url, out result))
				return result;

			ArrayList pages = new ArrayList();
			ArrayList parameters = new ArrayList();
			if (!Resolve(url, pages, parameters))
				return false;
			PageNode target = (PageNode)pages[pages.Count - 1];
			if (target == root)
			{
				SendParameters(root, (Hashtable)parameters[parameters.Count - 1]);
				return true;
			}

			ArrayList newPath = GetPath(target);
			ArrayList oldPath = top == null ? new ArrayList() : GetPath(top);
			foreach (PageNode node in oldPath)
				if (!newPath.Contains(node) && !node.Page.ApproveHide())
					return false;
			for (int i = oldPath.Count - 1; i >= 0; i--)
			{
				PageNode node = (PageNode)oldPath[i];
				if (!newPath.Contains(node))
				{
					node.Page.HidePageEvent();
					SetVisible(node, false);
				}
			}

			top = target;
			foreach (PageNode node in newPath)
			{
				foreach (PageNode sibling in node.Parent.SubNodes)
					if (sibling != node)
						SetVisible(sibling, false);
				SetVisible(node, true);
			}
			if (topControlChanged != null)
				topControlChanged();

			if (pages[0] == root && ((Hashtable)parameters[0]).Count > 0)
				SendParameters(root, (Hashtable)parameters[0]);
			foreach (PageNode node in newPath)
			{
				int index = pages.LastIndexOf(node);
				Hashtable values = index < 0 ? new Hashtable() : (Hashtable)parameters[index];
				if (node == target || !oldPath.Contains(node))
					node.Page.ShowPageEvent(values, node == target);
				else if (values.Count > 0)
					node.Page.ParamPageEvent(values);
			}
			return true;
		}

		/// <summary>
		/// Passes the parameters of the url to its pages without showing them. False for a
		/// malformed url or an unknown page.
		/// </summary>
		public bool ParamPage(string url)
		{
			bool result;
			if (Invoke(new UrlHandler(ParamPage), url, out result))
				return result;

			ArrayList pages = new ArrayList();
			ArrayList parameters = new ArrayList();
			if (!Resolve(url, pages, parameters))
				return false;
			for (int i = 0; i < pages.Count; i++)
				if (i == pages.Count - 1 || ((Hashtable)parameters[i]).Count > 0)
					SendParameters((PageNode)pages[i], (Hashtable)parameters[i]);
			return true;
		}

		/// <summary>
		/// Tells every page that shows the data id that it changed, on the page's own thread.
		/// </summary>
		public void DataChanged(string dataid)
		{
			ArrayList pages;
			lock (syncRoot)
			{
				pages = new ArrayList(nodes.Keys);
			}
			foreach (IEventPage page in pages)
			{
				ArrayList ids = page.GetDataIds();
				if (ids == null || !ids.Contains(dataid))
					continue;
				Control control = page as Control;
				if (control != null && control.IsHandleCreated && control.InvokeRequired)
					control.Invoke(new MethodInvoker(page.DataChanged));
				else
					page.DataChanged();
			}
		}

		/// <summary>
		/// The page the last shown url ended at, or null
		/// </summary>
		public IEventPage GetTopControl()
		{
			return top == null ? null : top.Page;
		}

		/// <summary>
		/// The url of a registered page from the root, e.g. "basepage/home"; null for an unknown
		/// page.
		/// </summary>
		public string GetUrl(IEventPage page)
		{
			lock (syncRoot)
			{
				PageNode node = (PageNode)nodes[page];
				if (node == null)
					return null;
				string url = null;
				foreach (PageNode part in GetPath(node))
					url = url == null ? part.Pagename : url + "/" + part.Pagename;
				return url;
			}
		}

		public string GetTopUrl()
		{
			return top == null ? "" : GetUrl(top.Page);
		}
	}
}
