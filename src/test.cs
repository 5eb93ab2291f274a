/*
 * Keeps string-keyed TValue entries and writes them to XML as alternating key and value elements,
 * reading them back in that same order. A console program round-trips three int entries through
 * sample.xml and prints the result.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

public class DictionaryCollection<TValue> :
	System.Collections.DictionaryBase, IXmlSerializable
{
	/// <summary>
	/// Built once in the constructor and reused for every entry written or read.
	/// </summary>
	XmlSerializer valueSerializer;
	XmlSerializer keySerializer;

	public DictionaryCollection()
	{
		keySerializer = new XmlSerializer( typeof(string) );
		valueSerializer = new XmlSerializer( typeof(TValue) );
	}

	public TValue this [string key]
	{
		get { return ((TValue)Dictionary[key]); }
		set { Dictionary[key] = value; }
	}
	public void Add( string key, TValue value )
	{
		// Throws on a duplicate key, unlike the indexer setter, which overwrites.
		Dictionary.Add( key, value );
	}

	#region IXmlSerializable Members
	public void WriteXml( XmlWriter writer )
	{
		foreach( string key in Dictionary.Keys )
		{
			keySerializer.Serialize( writer, key );
			valueSerializer.Serialize( writer, this[key] );
		}
	} 
	public void ReadXml( XmlReader reader )
	{
		bool wasEmpty = reader.IsEmptyElement;
		// An empty wrapper element has no end tag, so return before ReadEndElement.
		reader.Read();
		if( wasEmpty )
			return;
		while( reader.NodeType != XmlNodeType.EndElement )
		{
			string key = (string)keySerializer.Deserialize( reader );
			TValue value = (TValue)valueSerializer.Deserialize( reader );
			// Skips whitespace so the loop test sees the closing tag after the last pair.
			reader.MoveToContent();

			Add( key, value );
		}
		reader.ReadEndElement();
	} 
	public XmlSchema GetSchema()
	{
		return null;
	}
	#endregion
	
	public override string ToString()
	{
		string s = "";
		foreach( string key in Dictionary.Keys)
		{
			if( s != "" )
				s += Environment.NewLine;
			// Yields lines like key1=10, joined by newlines in Dictionary.Keys order.
			s = String.Format( "{0}{1}={2}", s, key, this[key] );
		}
		
		return s;
	}
}

class TestApp
{
	public static void Main()
	{
		DictionaryCollection<int> dict = new DictionaryCollection<int>();
		XmlSerializer serializer =
			new XmlSerializer( typeof( DictionaryCollection<int> ));
		
		dict.Add( "key1", 10 );
		dict.Add( "key2", 20 );
		dict["key3"] = 30;
		
		using( StreamWriter sw = new StreamWriter("sample.xml") )
		{
			XmlTextWriter xsw = new XmlTextWriter(sw);
			xsw.Formatting = Formatting.Indented;
			serializer.Serialize( xsw, dict );
		}
		
		StreamReader sr = new StreamReader("sample.xml");
		XmlTextReader xsr = new XmlTextReader(sr);
		// Stops the reader from fetching external resources.
		xsr.XmlResolver = null;
		dict = (DictionaryCollection<int>)serializer.Deserialize( xsr );
		sr.Close();
		
		Console.WriteLine( dict );
	}
}
