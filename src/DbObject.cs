using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Объект представлвяет запись из таблицы игровой базы
/// </summary>
public class DbObject {
	
	protected Dictionary<string, string> _data;
	protected string _tableName;
	
	/// <summary>
	/// Содержит индекс объекта в его таблице. (-1 означает, что объект был создан вручную)
	/// </summary>
	protected int _index;
	
	/// <summary>
	/// Initializes a new instance of the <see cref="DbObject"/> class.
	/// </summary>
	/// <param name="table">
	/// Имя таблицы, в которой содержится запись
	/// </param>
	/// <param name="inData">
	/// Запись в хэш-объекте
	/// </param>
	public DbObject(string table, Dictionary<string, string> inData, int inIndex) {
		_tableName = table;
		_data = inData;
		_index = inIndex;
	}
	
	public DbObject(string table) {
		_tableName = table;
		_data = new Dictionary<string, string>();
		_index = -1;
	}
	
	#region get/set properties
	public Dictionary<string, string> data {
		get {
			return _data;
		}
		set {
			_data = value;
		}
	}
	
	public string tableName {
		get {
			return _tableName;
		}
	}
	
	/// <summary>
	/// A non-negative index can be set only while the current one is negative; going to -1 is
	/// always allowed.
	/// </summary>
	public int index {
		get {
			return _index;
		}
		set {
			if(value < 0 || _index < 0) {
				_index = value;
			}
			else {
				Debug.LogError("WARNING! Attempt to set unsigned integer index of an existing DbObject.");
			}
		}
	}
	#endregion
	
	/// <summary>
	/// Получить значение указанного поля
	/// </summary>
	public virtual string getDataValue(string key) {
		// Missing fields read as empty string, never null.
		if(_data.ContainsKey(key)) {
			return _data[key];
		}
		else {
			return string.Empty;
		}
	}
	
	/// <summary>
	/// Установит новое значение для указанного поля
	/// </summary>
	public virtual void setDataValue(string key, object newValue) {
		// Stores the ToString form, so booleans become "True"/"False", matching the strings fetch
		// filters compare against.
		_data[key] = newValue.ToString();
	}
}
