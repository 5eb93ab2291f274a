/*
 * Tests drive the two console programs and the generic dictionary type through XML serialization.
 * Run swaps Console.Out for a StringWriter around each call and returns the captured text. The
 * file test first moves into a fresh temporary folder, so sample.xml lands there rather than in
 * the build folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Xunit;

// One class, so that its tests, which share the console and the working folder, run one at a time.
public class ProgramTests
{
	static string Run( Action main )
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut( output );
		// The finally puts the real console back even when main throws, so later tests still write
		// to it.
		try { main(); }
		finally { Console.SetOut( console ); }
		return output.ToString();
	}

	[Fact]
	public void AppStoresAndRestoresPerson()
	{
		string nl = Environment.NewLine;
		// Environment.NewLine is used because WriteLine ends lines with it, so the expected text
		// matches on any platform.
		Assert.Equal( "Сохранено: Иван" + nl + "Восстановлено: Иван" + nl, Run( App.Main ) );
	}

	[Fact]
	public void TestAppWritesAndReadsSampleXml()
	{
		string folder = Directory.CreateTempSubdirectory().FullName;
		string previous = Directory.GetCurrentDirectory();
		Directory.SetCurrentDirectory( folder );
		try
		{
			string[] lines = Run( TestApp.Main ).Split( Environment.NewLine, StringSplitOptions.RemoveEmptyEntries );
			Assert.True( File.Exists( "sample.xml" ) );
			// Lines are sorted before comparing, so the test does not depend on the order of the
			// output.
			Assert.Equal( new[] { "key1=10", "key2=20", "key3=30" }, lines.OrderBy( l => l ) );
		}
		finally
		{
			Directory.SetCurrentDirectory( previous );
			Directory.Delete( folder, true );
		}
	}

	[Fact]
	public void EmptyDictionarySurvivesRoundTrip()
	{
		XmlSerializer serializer = new XmlSerializer( typeof( DictionaryCollection<int> ) );
		StringWriter xml = new StringWriter();
		serializer.Serialize( xml, new DictionaryCollection<int>() );
		var dict = (DictionaryCollection<int>)serializer.Deserialize( new StringReader( xml.ToString() ) );
		Assert.Empty( dict );
	}

	[Fact]
	public void RepeatedKeyFailsToLoad()
	{
		XmlSerializer serializer = new XmlSerializer( typeof( DictionaryCollection<int> ) );
		string xml = "<DictionaryCollectionOfInt32><string>a</string><int>1</int>"
			+ "<string>a</string><int>2</int></DictionaryCollectionOfInt32>";
		// XmlSerializer wraps errors raised while reading in InvalidOperationException, so the
		// test checks the inner exception caused by the second "a" key.
		var error = Assert.Throws<InvalidOperationException>( () => serializer.Deserialize( new StringReader( xml ) ) );
		Assert.IsType<ArgumentException>( error.InnerException );
	}
}
