/*
 * Saves a stage's color pairs as XML under Unity's persistent data path, one file per stage name,
 * written at once by CopyStore.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.IO;

[System.Serializable]
[XmlRoot("ColorPickCollection")]
public class ColorPickContainer {
	[XmlArray("colorPicks")]
	[XmlArrayItem("ColorPair")]
	public ColorPair[] colorPicks;

	string stage_name = "noname";

	public void CopyStore(string stage, ColorPair[] pair){
		stage_name = stage;
		colorPicks = (ColorPair[])pair.Clone();
		StoreColorValuesToFile();
	}

	void StoreColorValuesToFile(){
		string path = Application.persistentDataPath + "/" + stage_name + ".xml";

		var serializer = new XmlSerializer (typeof(ColorPickContainer));
		// FileMode.Create overwrites any earlier file for the same stage name.
		var stream = new FileStream (path, FileMode.Create);
		serializer.Serialize (stream, this);
		stream.Close ();
	}


}
