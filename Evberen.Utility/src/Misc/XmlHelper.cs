/*
 * Static XML helpers that read text and attributes with a fallback default, escape plain text into
 * XML, and build element paths on demand. Most methods catch every exception and return a default
 * or null instead of throwing, so callers must check results. ConvertText2Xml keeps one element in
 * static fields and reuses it on every call.
 */
using System;
using System.Xml;
using Evberen.Utility.Exceptions;

namespace Evberen.Utility.Misc {
  public class XmlHelper {
    private XmlHelper() {
    }

    /// <summary>
    /// Owner document for the reusable conversion element; that element is never added to it as a
    /// child.
    /// </summary>
    private static XmlDocument xmlConvertDoc = new XmlDocument();
    private static XmlNode convertNode = null;

    public static string GetValueByPath(XmlNode baseNode, string path, string defaultValue) {
      try {
        // A path that matches nothing gives a null node, so reading InnerText throws and the
        // default is returned.
        XmlNode node = baseNode.SelectSingleNode(path);
        return node.InnerText;
      } catch(Exception) {
        // 吃掉?
      }
      return defaultValue;
    }

    public static string GetValue(XmlNode node, string defaultValue) {
      try {
        return node.InnerText;
      } catch(Exception) {
        // 吃掉?
      }
      return defaultValue;
    }

    /// <summary>
    /// Convert arbitrary text to a valid Xml text
    /// </summary>
    /// <param name="text">text</param>
    public static string ConvertText2Xml(string text) {
      if (convertNode == null) {
        convertNode = xmlConvertDoc.CreateElement("tempNode");
      }
      // Setting InnerText then reading InnerXml escapes the text, e.g. "a<b" becomes "a&lt;b".
      convertNode.InnerText = text;
      return convertNode.InnerXml;
    }

    public static XmlNode GetOrCreateNodeElement(XmlDocument xmlDoc, string xPath) {
      if (xmlDoc == null || xPath == null) {
        throw new System.ArgumentNullException();
      }

      try {
        XmlNode node = xmlDoc.SelectSingleNode(xPath);
        if (node != null) {
          return node; // 存在就直接返回
        }
        // 如果指定的节点不存在，就创建
        System.Text.StringBuilder sb = new System.Text.StringBuilder(50);
        // Only one leading and one trailing slash are removed, so "/a/b/" becomes "a/b" and splits
        // into "a" and "b".
        if (xPath.EndsWith("/")) {
          xPath = xPath.Remove(xPath.Length - 1, 1);
        }
        if (xPath.StartsWith("/")) {
          xPath = xPath.Remove(0, 1);
        }
        string[] nodeNames = xPath.Split('/');
        // Each round selects a growing prefix, "a", then "a/b", relative to the document; a
        // missing element is created and appended to the node from the round before, or becomes
        // the document root when the document has none.
        for (int i = 0; i < nodeNames.Length; ++i) {
          sb.Append(nodeNames[i]); // 直接逐个添加节点
          XmlNode temp = xmlDoc.SelectSingleNode(sb.ToString());
          if (temp == null) {
            temp = xmlDoc.CreateElement(nodeNames[i]);
            if (xmlDoc.DocumentElement == null) {
              node = xmlDoc.AppendChild(temp);
            } else {
              node.AppendChild(temp);
            }
          }
          node = temp;
          sb.Append("/");
        }
        return node;
      } catch(Exception) {
        // 反正下面返回null,吃掉
      }
      return null;
    }

    public static XmlNode SetAttribute(XmlDocument xmlDoc, XmlNode node, string name, string value) {
      try {
        // A missing attribute is created and appended; the value returned is the attribute itself,
        // not the node.
        XmlAttribute attr = node.Attributes[name];
        if (attr == null) {
          attr = xmlDoc.CreateAttribute(name);
          node.Attributes.Append(attr);
        }
        attr.InnerText = value;
        return attr;
      } catch(Exception) {
      }
      return null;
    }


    public static string GetAttribute(XmlNode node, string name, string defaultValue) {
      try {
        // A missing attribute gives null here, which throws, so the default is returned.
        return node.Attributes[name].InnerText;
      } catch(Exception) {
        // 吃掉异常
      }
      return defaultValue;
    }
  }
}
