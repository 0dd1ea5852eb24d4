/*
 * Saves a subclass's dictionary form as JSON text in a file named by FILE_NAME under the app's
 * persistent data folder; subclasses supply the name and both conversions.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public abstract class BaseData {
    public abstract string FILE_NAME { get; }

    public abstract Dictionary<string, object> ToDictionary();

	public abstract void FromDictionary (Dictionary<string, object> dic);

	protected BaseData(){}

	public string getFilePath() {
		string dir = Application.persistentDataPath + string.Empty;
		if (!Directory.Exists (dir)) {
			Directory.CreateDirectory (dir);
		}
		string path = dir + "/" + FILE_NAME;
		return path;
	}
	
	public virtual void saveData() {
		string path = getFilePath ();
		var dic = this.ToDictionary();
		string str = MiniJSON.Json.Serialize(dic);
		File.WriteAllText(path, str);
	}
	
	public virtual void loadData() {
		string path = getFilePath();
		// With no file yet, loading does nothing and the object keeps its current values.
		if( File.Exists(path) ){
			string str = File.ReadAllText(path);
			this.FromDictionary( MiniJSON.Json.Deserialize(str) as Dictionary<string, object>);
		}
	}
}
