/*
 * Stand-in for the GeckoFX DOM (namespace Gecko). No GeckoFX package is served here, so these
 * wrappers hold a page parsed by HtmlAgilityPack, which also evaluates the XPath. Two wrappers of
 * one node are Equals. Click is handed to the GeckoWebBrowser stand-in that loaded the page.
 */
using System.Collections.Generic;
using System.Linq;
using HtmlAgilityPack;

namespace Gecko
{
    public class GeckoNode
    {
        internal readonly HtmlNode Node;
        internal readonly GeckoDomDocument Owner;

        internal GeckoNode(HtmlNode node, GeckoDomDocument owner)
        {
            Node = node;
            Owner = owner;
        }

        internal static GeckoNode Wrap(HtmlNode node, GeckoDomDocument owner)
        {
            if (node == null)
                return null;
            return node.NodeType == HtmlNodeType.Element ? new GeckoElement(node, owner) : new GeckoNode(node, owner);
        }

        /// <summary>
        /// The decoded text of the node and all its descendants; setting it replaces the children
        /// with one text node.
        /// </summary>
        public string TextContent
        {
            get { return HtmlEntity.DeEntitize(Node.InnerText); }
            set
            {
                Node.RemoveAllChildren();
                var escaped = (value ?? "").Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
                Node.AppendChild(Node.OwnerDocument.CreateTextNode(escaped));
            }
        }

        public GeckoNode Parent => Wrap(Node.ParentNode, Owner);

        public GeckoElement ParentElement => Wrap(Node.ParentNode, Owner) as GeckoElement;

        public GeckoNode[] ChildNodes => Node.ChildNodes.Select(n => Wrap(n, Owner)).ToArray();

        public GeckoNode PreviousSibling => Wrap(Node.PreviousSibling, Owner);

        public GeckoNode AppendChild(GeckoNode child)
        {
            child.Node.ParentNode?.RemoveChild(child.Node);
            Node.AppendChild(child.Node);
            return child;
        }

        public GeckoNode RemoveChild(GeckoNode child)
        {
            Node.RemoveChild(child.Node);
            return child;
        }

        public GeckoNode InsertBefore(GeckoNode newChild, GeckoNode refChild)
        {
            newChild.Node.ParentNode?.RemoveChild(newChild.Node);
            Node.InsertBefore(newChild.Node, refChild?.Node);
            return newChild;
        }

        public override bool Equals(object obj)
        {
            var other = obj as GeckoNode;
            return other != null && other.Node == Node;
        }

        public override int GetHashCode()
        {
            return Node.GetHashCode();
        }
    }

    public class GeckoDomElement : GeckoNode
    {
        internal GeckoDomElement(HtmlNode node, GeckoDomDocument owner) : base(node, owner)
        {
        }

        public string TagName => Node.Name.ToUpperInvariant();

        public string Id
        {
            get { return GetAttribute("id") ?? ""; }
            set { SetAttribute("id", value); }
        }

        /// <summary>
        /// Null when the attribute is absent.
        /// </summary>
        public string GetAttribute(string name)
        {
            var value = Node.GetAttributeValue(name, null);
            return value == null ? null : HtmlEntity.DeEntitize(value);
        }

        public void SetAttribute(string name, string value)
        {
            Node.SetAttributeValue(name, value);
        }

        public string InnerHtml => Node.InnerHtml;

        public string OuterHtml => Node.OuterHtml;
    }

    public class GeckoElement : GeckoDomElement
    {
        internal GeckoElement(HtmlNode node, GeckoDomDocument owner) : base(node, owner)
        {
        }

        /// <summary>
        /// Raises DomClick, then follows the link or submits the form, as a user's click does.
        /// </summary>
        public void Click()
        {
            Owner.Browser.ClickElement(this);
        }
    }

    public class GeckoDomDocument
    {
        internal readonly HtmlDocument Html;
        internal readonly GeckoWebBrowser Browser;

        internal GeckoDomDocument(HtmlDocument html, GeckoWebBrowser browser)
        {
            Html = html;
            Browser = browser;
        }

        internal IEnumerable<GeckoElement> Elements(HtmlNode root)
        {
            return root.DescendantsAndSelf().Where(n => n.NodeType == HtmlNodeType.Element).Select(n => new GeckoElement(n, this));
        }

        public GeckoElement GetElementById(string id)
        {
            return Elements(Html.DocumentNode).FirstOrDefault(e => e.GetAttribute("id") == id);
        }

        public GeckoElement[] GetElementsByName(string name)
        {
            return Elements(Html.DocumentNode).Where(e => e.GetAttribute("name") == name).ToArray();
        }

        public GeckoElement[] GetElementsByTagName(string tagName)
        {
            return Elements(Html.DocumentNode).Where(e => e.Node.Name == tagName.ToLowerInvariant()).ToArray();
        }

        public GeckoElement CreateElement(string tagName)
        {
            return new GeckoElement(Html.CreateElement(tagName), this);
        }

        public GeckoElement Body => GetElementsByTagName("body").FirstOrDefault();
    }

    public class GeckoDocument : GeckoDomDocument
    {
        internal GeckoDocument(HtmlDocument html, GeckoWebBrowser browser) : base(html, browser)
        {
        }

        /// <summary>
        /// The elements the XPath selects, in document order; empty when nothing matches. A bad
        /// XPath throws.
        /// </summary>
        public GeckoElement[] GetElements(string xpath)
        {
            var nodes = Html.DocumentNode.SelectNodes(xpath);
            if (nodes == null)
                return new GeckoElement[0];
            return nodes.Where(n => n.NodeType == HtmlNodeType.Element).Select(n => new GeckoElement(n, this)).ToArray();
        }
    }
}
