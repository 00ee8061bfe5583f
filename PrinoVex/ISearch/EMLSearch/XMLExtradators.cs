/*
 * Builds an XML document in memory for the indexer: each Parent or Child element wraps a Fields
 * element holding Field entries with name, content, store type and index type. Callers construct
 * WriterXML, open an element, add fields, close it, repeat as needed, then call XMLCompleted and
 * GetXMLString to get the text.
 */
using System;
using System.Text;
using System.Xml;
using System.IO;


namespace PrinoVex.ISearch.EMLSearch
{
  #region *                 WriterXML          *

  internal static class XMLNodes
  {
    internal static string ELEMENT_PARENT = ("Parent");
    internal static string ELEMENT_CHILDS = ("Childs");
    internal static string ELEMENT_CHILD = ("Child");
    internal static string ELEMENT_FIELDS = ("Fields");
    internal static string ELEMENT_FIELD = ("Field");
    internal static string ELEMENT_FIELD_NAME = ("Field_Name");
    internal static string ELEMENT_FIELD_CONTENT = ("Field_Content");
    internal static string ELEMENT_FIELD_STORETYPE = ("Field_Store_Type");
    internal static string ELEMENT_FIELD_INDEXTYPE = ("Field_Index_Type");
  }

  internal class WriterXML
  {
    #region Data members

    internal XmlTextWriter writer;
    internal TextWriter textWriter;

    #endregion

    public WriterXML(bool addVersion = true)
    {
      writer = null;
      textWriter = null;
      var sb = new StringBuilder();
      // The XML is written into this StringBuilder through textWriter, which is what GetXMLString
      // later reads.
      textWriter = new StringWriter(sb);
      this.writer = new XmlTextWriter(textWriter);
      // Passing true writes a standalone declaration; XMLCompleted should get the same flag so the
      // document end matches its start.
      if (addVersion) writer.WriteStartDocument(true);
      writer.Formatting = System.Xml.Formatting.Indented;
      writer.Indentation = 2;
    }

    internal void XMLCompleted(bool addVersion = true)
    {
      if (addVersion) writer.WriteEndDocument();
      writer.Close();
    }

    internal void XMLStartElement(bool IsParent = true )
    {
      if (IsParent)
      {
        writer.WriteStartElement(XMLNodes.ELEMENT_PARENT);
      }
      else
      {
        writer.WriteStartElement(XMLNodes.ELEMENT_CHILD);
      }
            // Every Parent or Child element opens a Fields element straight away, so the fields
            // written next land inside it.
            writer.WriteStartElement(XMLNodes.ELEMENT_FIELDS);
    }

    /// <summary>
    /// Closes two elements, first the Fields and then its Parent or Child; both branches do the
    /// same thing, so the flag does not change the output.
    /// </summary>
    internal void XMLEndElement(bool IsParent = true)
    {
        if(IsParent)
        {
          writer.WriteEndElement();
        }
        else
        {
          writer.WriteEndElement();
        }
      writer.WriteEndElement();
    }

    internal void createFieldNode(string fname, string fcontent, string fstore, string findextype)
    {
      writer.WriteStartElement(XMLNodes.ELEMENT_FIELD);
      writer.WriteStartElement(XMLNodes.ELEMENT_FIELD_NAME);
      writer.WriteString(fname);
      writer.WriteEndElement();
      writer.WriteStartElement(XMLNodes.ELEMENT_FIELD_CONTENT);
      // Only the DocID field keeps its content as plain text; every other field's content is its
      // UTF-8 bytes in Base64, so "hi" becomes "aGk=", which keeps markup and control characters
      // out of the XML.
      if( MessageClass.DocID == fname)
        writer.WriteString(fcontent);
      else
        writer.WriteString(System.Convert.ToBase64String( System.Text.Encoding.UTF8.GetBytes(fcontent)));
      writer.WriteEndElement();
      writer.WriteStartElement(XMLNodes.ELEMENT_FIELD_STORETYPE);
      writer.WriteString(fstore);
      writer.WriteEndElement();
      writer.WriteStartElement(XMLNodes.ELEMENT_FIELD_INDEXTYPE);
      writer.WriteString(findextype);
      writer.WriteEndElement();
      writer.WriteEndElement();
    }


    internal string GetXMLString()
    {
      return textWriter.ToString();
    }
  }
  #endregion *                 WriterXML          *
} //End of namespace
