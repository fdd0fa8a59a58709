// Stand-in for the PowerUI HTML interface plug-in: UI.document holds the page as an element tree
// parsed by HtmlAgilityPack; nothing is drawn, and the host taps elements with Element.click().
using System;
using System.Collections.Generic;
using HtmlAgilityPack;
using UnityEngine;

namespace PowerUI {

public static class UI {
	public static Document document;
	public static GameObject GUINode;

	// Makes the document and the GUI node, which stays inactive until a page shows it.
	public static void Start() {
		if (GUINode == null) {
			GUINode = new GameObject("PowerUI-GUI");
			GUINode.SetActive(false);
		}
		if (document == null) document = new Document();
	}

	// Layout is worked out when it is read and taps come through Element.click(): a frame has
	// nothing left to do.
	public static void Update() { }

	public static void HandleInput() { }

	public static void Destroy() {
		document = null;
		if (GUINode != null) UnityEngine.Object.Destroy(GUINode);
		GUINode = null;
	}
}

public class Document {
	public readonly Element body;
	public Element activeElement;

	public Document() {
		body = new Element(this, "body", null);
	}

	public Element getElementById(string id) {
		List<Element> found = new List<Element>();
		body.Collect(e => e["id"] == id, found);
		return found.Count > 0 ? found[0] : null;
	}
}

public class Element {
	public readonly Document document;
	public readonly string tagName;
	public Element parentNode;
	public readonly List<Element> childNodes = new List<Element>();
	public readonly ElementStyle style;
	public int scrollTop;
	public event Action<UIEvent> OnMouseUp;
	readonly Dictionary<string, string> attributes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
	string html;

	internal Element(Document document, string tagName, string css) {
		this.document = document;
		this.tagName = tagName;
		style = new ElementStyle(css);
	}

	// The element's attributes.
	public string this[string property] {
		get { string value; return attributes.TryGetValue(property, out value) ? value : null; }
		set { attributes[property] = value; }
	}

	public string innerHTML {
		get { return html; }
		set {
			html = value;
			childNodes.Clear();
			HtmlDocument doc = new HtmlDocument();
			doc.LoadHtml(value ?? string.Empty);
			Add(doc.DocumentNode);
		}
	}

	void Add(HtmlNode node) {
		foreach (HtmlNode child in node.ChildNodes) {
			if (child.NodeType != HtmlNodeType.Element) continue;
			Element e = new Element(document, child.Name, child.GetAttributeValue("style", null));
			foreach (HtmlAttribute a in child.Attributes) e.attributes[a.Name] = a.DeEntitizeValue;
			e.parentNode = this;
			childNodes.Add(e);
			e.Add(child);
		}
	}

	internal void Collect(Predicate<Element> match, List<Element> found) {
		if (match(this)) found.Add(this);
		foreach (Element child in childNodes) child.Collect(match, found);
	}

	// The descendants whose attribute property has the value.
	public List<Element> getElementsWithProperty(string property, string value) {
		List<Element> found = new List<Element>();
		foreach (Element child in childNodes) child.Collect(e => e[property] == value, found);
		return found;
	}

	// Block layout: a box is as high as its style's height, else as its shown children together.
	public int contentHeight {
		get {
			int height = 0;
			foreach (Element child in childNodes) if (child.style.display != "none") height += child.scrollHeight;
			return height;
		}
	}

	public int scrollHeight {
		get { return style.height >= 0 ? style.height : contentHeight; }
	}

	public void scrollTo(int x, int y) {
		scrollTop = y;
	}

	// Heights are worked out when they are read.
	public void RequireLayout() { }

	public void Focus() {
		document.activeElement = this;
	}

	public void Unfocus() {
		if (document.activeElement == this) document.activeElement = null;
	}

	// For the host and tests, like the DOM's click(): a tap with button 0 on this element runs its
	// OnMouseUp handlers.
	public void click() {
		UIEvent e = new UIEvent();
		e.target = this;
		if (OnMouseUp != null) OnMouseUp(e);
	}
}

// The element's style attribute: display ("block" unless it says otherwise) and height in px.
public class ElementStyle {
	public string display = "block";
	internal int height = -1;

	internal ElementStyle(string css) {
		if (css == null) return;
		foreach (string rule in css.Split(';')) {
			string[] pair = rule.Split(':');
			if (pair.Length != 2) continue;
			string name = pair[0].Trim().ToLowerInvariant(), value = pair[1].Trim();
			if (name == "display") display = value;
			if (name == "height" && value.EndsWith("px")) int.TryParse(value.Substring(0, value.Length - 2), out height);
		}
	}
}

public class UIEvent {
	public Element target;
	public int button;
	public int clientY;
}

}
