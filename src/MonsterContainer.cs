/*
 * Reads and writes a list of Monster records as XML under a MonsterCollection root. Each Monster
 * element carries its name as an attribute and Health as a child element. Save replaces any
 * existing file, and both loaders forbid DTDs and external resolution.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

[Serializable]
public class Monster
{
	[XmlAttribute("name")]
	public string Name;
	public int Health;
}
 
[Serializable]
[XmlRootAttribute("MonsterCollection")]
public class MonsterContainer
{
	[XmlArray("Monsters")]
	[XmlArrayItem("Monster")]
	public List<Monster> Monsters;
     
	public virtual void Save(string path)
	{
		var serializer = new XmlSerializer(typeof(MonsterContainer));
		using(var stream = new FileStream(path, FileMode.Create))
		{
			serializer.Serialize(stream, this);
		}
	}
     
	public static MonsterContainer Load(string path)
	{
		var serializer = new XmlSerializer(typeof(MonsterContainer));
		// A document containing a DTD throws instead of being parsed.
		var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
		using(var stream = new FileStream(path, FileMode.Open))
		using(var reader = XmlReader.Create(stream, settings))
		{
			return serializer.Deserialize(reader) as MonsterContainer;
		}
	}
     
	//Loads the xml directly from the given string. Useful in combination with www.text.
	public static MonsterContainer LoadFromText(string text) 
	{
		var serializer = new XmlSerializer(typeof(MonsterContainer));
		var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
		return serializer.Deserialize(XmlReader.Create(new StringReader(text), settings)) as MonsterContainer;
	}
}
