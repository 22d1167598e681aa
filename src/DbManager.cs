using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System;
using System.IO;
using System.Text.RegularExpressions;

/// <summary>
/// Класс-менеджер для работы со базой данных игры (XML)
/// Обеспечивает фильтрацию данных по дополнительным параметрам, возможность выбора только уникальных записей.
/// Реализован шаблон синглтона.
/// 
/// Дополнительно автоматически копирует стартовые базы Db.xml и DbScheme.xml в папку сохранений, когда база отсутствует
/// </summary>
public class DbManager {
	
	/// <summary>
	/// Параметры фильтрации выборки (равенство по ключу)
	/// </summary>
	Hashtable _equalCriteriaParams;
	
	/// <summary>
	/// Created lazily by the instance getter; the constructor loads both files, so the first access
	/// does disk I/O.
	/// </summary>
	static DbManager _instance;
	
	XmlDocument _storage = new XmlDocument ();
	XmlDocument _scheme = new XmlDocument ();
	CustomXMLStorage _customStorage;
	CustomXMLStorage _customScheme;
	string _dbFile;
	string _schemeFile;
	bool _isProduction = false;
	
	/// <summary>
	/// Имена файлов содержащих базу данных
	/// </summary>
	string _dbFileName = "Db";
	string _dbSchemeFileName = "DbScheme";
	
	string _distinctField = string.Empty;
	
	/// <summary>
	/// Инициализация менеджера и загрузка базы данных
	/// </summary>
	public DbManager() {
		// clear must run before loadDB so fetch filters start empty; the first getSavesFolderPath
		// call only logs the path.
		clear();
		getSavesFolderPath();
		loadDB();
	}
	
	/// <summary>
	/// Получить синглтон-интстанс
	/// </summary>
	public static DbManager instance {
		get { 
			if(_instance == null) {
				_instance = new DbManager();
			}
			return _instance; 
		}
	}
	
	/// <summary>
	/// Получить документ базы данных (XML)
	/// </summary>
	public XmlDocument storage {get {return _storage;}}

	/// <summary>
	/// Внутреннняя инициализация состояния экзепляра менеджера
	/// </summary>
	void clear() {
		_equalCriteriaParams = new Hashtable();
		_distinctField = string.Empty;
	}
	
	/// <summary>
	/// Создает из узла с записью (запись в документе или подузел из CustomXMLStorage) DbObject
	/// </summary>
	/// <returns>
	/// The db object from node.
	/// </returns>
	DbObject createDbObjectFromNode(string tableName, CustomXMLNode recordNode, int index) {
		// Fields come from the scheme, not the record, so attributes absent from the scheme are
		// dropped and missing ones become empty strings.
		ArrayList fields = getTableFields(tableName);
		Dictionary<string, string> data = new Dictionary<string, string>();
		foreach(string name in fields) {
			string value = string.Empty;
			try {
				value = recordNode.attributes[name] != null ? recordNode.attributes[name] : string.Empty;
			}
			catch(KeyNotFoundException) {}
			data.Add(name, value);
		}
		return new DbObject(tableName, data, index);
	}
	
	/// <summary>
	/// Создает новый узел для записи по DbObject
	/// </summary>
	/// <returns>
	/// The node from db object.
	/// </returns>
	CustomXMLNode createNodeFromDbObject(DbObject obj) {
		// Attributes follow scheme field order; a field the object lacks is written as an empty
		// string by getDataValue.
		CustomXMLNode newNode = new CustomXMLNode();
		newNode.nodeName = "record";
		newNode.attributes = new Dictionary<string, string>();
		newNode.childNodes = new ArrayList();
		
		ArrayList fields = getTableFields(obj.tableName);
		foreach(string name in fields) {
			newNode.attributes.Add(name, obj.getDataValue(name));
		}
		return newNode;
	}
	
	/// <summary>
	/// Загрузка базы данных
	/// Если база отсутствует, то перед это создается
	/// </summary>
	void loadDB() {
		// Outside play mode no files are read and _dbFile stays unset, so the wrappers wrap empty
		// documents.
		if(Application.isPlaying) {
			string saveFolderPath = getSavesFolderPath();
			if(!Directory.Exists(saveFolderPath))
				Directory.CreateDirectory(saveFolderPath);

			_dbFile = saveFolderPath + "/" + _dbFileName + ".xml";
			_schemeFile = saveFolderPath + "/" + _dbSchemeFileName + ".xml";
			
			// If either file is missing, both are overwritten from Resources, so a lost scheme
			// also resets the saved data.
			if(!File.Exists(saveFolderPath + "/" + _dbFileName + ".xml") || !File.Exists(saveFolderPath + "/" + _dbSchemeFileName + ".xml")) {
				TextAsset db = (TextAsset) Resources.Load(_dbFileName);
				TextAsset dbScheme = (TextAsset) Resources.Load(_dbSchemeFileName);
				_storage.LoadXml(db.text);
				_storage.Save(saveFolderPath + "/" + _dbFileName + ".xml");
				
				_scheme.LoadXml(dbScheme.text);
				_scheme.Save(saveFolderPath + "/" + _dbSchemeFileName + ".xml");
			}
			else {
				_scheme.Load(_schemeFile);
				_storage.Load(_dbFile);
			}
			
			_isProduction = true;
		}
		
		// Wrappers are built only once; loadWithOutsideSaves and deleteAllUserData null
		// _customStorage first so a reload rebuilds them.
		if(_customStorage == null) {
			_customStorage = new CustomXMLStorage(_storage);
			_customScheme = new CustomXMLStorage(_scheme);
		}
	}
	
	/// <summary>
	/// Установить название поля, для фильтрации исключения неуникальных записей "сраное дистинкт на нормальном"
	/// </summary>
	public void setDistinctField(string fieldName) {
		_distinctField = fieldName;
	}
	
	/// <summary>
	/// Выборка записей из таблицы по заранее установленным параметрам
	/// </summary>
	/// <returns>
	/// The fetch.
	/// </returns>
	/// <param name='fromTable'>
	/// From table.
	/// </param>
	public ArrayList fetch(string fromTable) {
		// Filters set by addEqualCriteria and setDistinctField apply to this one call only; clear
		// runs at the end even when the table name is empty.
		ArrayList resultList = new ArrayList();
		ArrayList uniqMap = new ArrayList();
		
		if(fromTable != string.Empty) {
			ArrayList resultNodes = _customStorage.storage[fromTable].childNodes;
			int childCount = resultNodes.Count;
			for(int i = 0; i < childCount; i++) {
				CustomXMLNode currentNode = resultNodes[i] as CustomXMLNode;
				
				// Distinct runs before the equality filter, so a value is claimed by the first
				// record holding it; a record the filter then rejects gives it back below. A record
				// lacking the field holds the empty value that fetch shows for it.
				if(_distinctField != string.Empty) {
					string fieldValue = currentNode.attributes.ContainsKey(_distinctField) ? currentNode.attributes[_distinctField] : string.Empty;
					if(!uniqMap.Contains(fieldValue)) {
						uniqMap.Add(fieldValue);
					}
					else {
						continue;
					}
				}
				
				if(_equalCriteriaParams.Count > 0) {
					ArrayList keys = new ArrayList(_equalCriteriaParams.Keys);
					int trueCriteriasCount = 0;
					foreach(string key in keys) {
						// A criterion on an attribute the record lacks counts as unmatched.
						string value = currentNode.attributes.ContainsKey(key) ? currentNode.attributes[key] : null;
						// Criteria are compared as strings, so a non-string value passed to
						// addEqualCriteria makes this cast throw.
						if(value != null && value == (string) _equalCriteriaParams[key]) {
							trueCriteriasCount++;
						}
					}
					
					if(trueCriteriasCount == _equalCriteriaParams.Count) {
						// The index is the record's position in the whole table, not in the
						// result, so delete and save can address it later.
						resultList.Add(createDbObjectFromNode(fromTable, currentNode, i));
					}
					else if(_distinctField != string.Empty) {
						// This record claimed the last distinct value above.
						uniqMap.RemoveAt(uniqMap.Count - 1);
					}
				}
				else {
					resultList.Add(createDbObjectFromNode(fromTable, currentNode, i));
				}
			}
		}
		
		clear();
		return resultList;
	}
	
	/// <summary>
	/// Удаление записи из базы данных
	/// </summary>
	public void delete(DbObject obj) {
		// Removing a child shifts the index of every later record, so other DbObjects already
		// fetched from this table point at the wrong node.
		CustomXMLNode table = _customStorage.storage[obj.tableName] as CustomXMLNode;
		
		if(table.childNodes[obj.index] != null) {
			table.removeChildAt(obj.index);
			obj.index = -1;
		}
	}
	
	/// <summary>
	/// Добавляет новую запись в базу данных
	/// </summary>
	/// <param name='obj'>
	/// Object.
	/// </param>
	/// <param name='toEnd'>
	/// To end.
	/// </param>
	public void insert(DbObject obj, bool toEnd = false) {
		CustomXMLNode table = _customStorage.storage[obj.tableName] as CustomXMLNode;
		// Appended, the record's index is the old count, i.e. the last slot; with three records
		// the new one gets index 3.
		int lastIndex = table.childNodes.Count - 1;
		
		// Without toEnd a non-empty table goes through insertChild, which puts the record first.
		if(table.childNodes.Count == 0 || toEnd) {
			table.appendChild(createNodeFromDbObject(obj));
		}
		else {
			table.insertChild(createNodeFromDbObject(obj));
		}
		
		// Only takes effect on a manually created object (index -1); the DbObject setter rejects
		// overwriting a valid index.
		obj.index = toEnd ? lastIndex + 1 : 0;
	}
	
	/// <summary>
	/// Сохраняет объект в базе
	/// </summary>
	public void save(DbObject obj) {
		// Writes only to the in-memory tree; nothing reaches disk until flush.
		CustomXMLNode record = _customStorage.storage[obj.tableName].childNodes[obj.index] as CustomXMLNode;
		if(record != null) {
			ArrayList fields = getTableFields(obj.tableName);
			foreach (string name in fields) {
				try {
					
					object currValue = record.attributes[name];
					record.attributes[name] = obj.getDataValue(name);
				}
				catch(KeyNotFoundException) {
					record.attributes.Add(name, obj.getDataValue(name));
				}
			}
			
			// Attributes not in the scheme are pruned so saved records match the current scheme.
			if(record.attributes.Count > fields.Count) {
				foreach(string key in new List<string>(record.attributes.Keys)) {
					if(!fields.Contains(key)) {
						record.attributes.Remove(key);
					}
				}
			}
		}
	}
	
	/// <summary> 
	/// Добавление параметра фильтрации по равенству поля 
	/// </summary>
	public void addEqualCriteria(string key, object value) {
		// The first value for a key wins; repeated calls with the same key before a fetch are
		// ignored.
		if(! _equalCriteriaParams.ContainsKey(key)) {
			_equalCriteriaParams.Add(key, value);
		}
	}
	
	/// <summary>
	/// Производит физическое сохранение документа базы данных
	/// </summary>
	public void flush() {
		_storage = _customStorage.getXML();
		// Puts each record on its own line, then the regex drops blank lines the reformat leaves
		// behind.
		_storage.InnerXml = _storage.InnerXml.Replace("><record", ">\n\t\t<record");
		_storage.InnerXml = Regex.Replace(_storage.InnerXml, @"^\s+$[\r\n]*", string.Empty, RegexOptions.Multiline );
		if(Application.isPlaying) {
			_storage.Save(getSavesFolderPath() + "/" + _dbFileName + ".xml");
		}
		else {
			_storage.Save(_dbFile);
		}
	}
	
	/// <summary>
	/// Загрузка базы данных из внешней XML строки
	/// </summary>
	public void loadWithOutsideSaves(string outerXML) {
		_storage = new XmlDocument ();
		// No resolver is set, so external DTD or entity references in the incoming string are not
		// fetched.
		_storage.XmlResolver = null;
		storage.LoadXml(outerXML);
		_storage.Save(getSavesFolderPath() + "/" + _dbFileName + ".xml");
		
		_customStorage = null;
		loadDB();
	}
	
	/// <summary>
	/// Получения списка имен таблиц
	/// </summary>
	/// <returns>
	/// The tables.
	/// </returns>
	public List<string> getTables() {
		return new List<string> (_customScheme.storage.Keys);
	}
	
	/// <summary>
	/// Получения списка названий полей указанной таблицы
	/// </summary>
	public ArrayList getTableFields(string tableName) {
		ArrayList fields = new ArrayList();
		if(tableName != string.Empty) {
			ArrayList resultNodes = _customScheme.storage[tableName].childNodes;
			foreach(CustomXMLNode node in resultNodes) {
				 fields.Add(node.attributes["name"]);
			}
		}
		return fields;
	}
	
	/// <summary>
	/// Очистка всей таблицы по имени
	/// </summary>
	/// <param name='tableName'>
	/// Table name.
	/// </param>
	public void clearTable(string tableName) {
		// Deleting from the last record up, so no removal shifts a record still to delete and the
		// stored indices stay valid.
		ArrayList table = fetch(tableName);
		int length = table.Count;
		for(int i = length - 1; i >= 0; i--) {
			DbObject currObj = table[i] as DbObject;
			delete(currObj);
		}
	}
	
	/// <summary>
	/// Удаление всех пользовательских данных (сохранения) путем удаления базы данных
	/// </summary>
	public void deleteAllUserData() {
		// Only the data file is removed; loadDB then sees it missing and restores both files from
		// Resources.
		File.Delete(getSavesFolderPath() + "/" + _dbFileName + ".xml");
		clear();
		_customStorage = null;
		loadDB();
	}
	
	/// <summary>
	/// Получения одной записи из таблицы по значению указанного поля
	/// </summary>
	/// <returns>
	/// The data from table.
	/// </returns>
	/// <param name='tableName'>
	/// Table name.
	/// </param>
	/// <param name='fieldName'>
	/// Field name.
	/// </param>
	/// <param name='fieldValue'>
	/// Field value.
	/// </param>
	public DbObject getDataFromTable(string tableName, string fieldName, string fieldValue) {
		addEqualCriteria(fieldName, fieldValue);
		ArrayList result = fetch(tableName);
		if(result.Count != 0) {
			return (DbObject) result[0];
		}
		else {
			return null;
		}
	}
	
	/// <summary>
	/// Возвращает платформо-зависимый путь к папке с файлами сохранений
	/// </summary>
	/// <returns>
	/// The saves folder path.
	/// </returns>
	string getSavesFolderPath () {
		string path = string.Empty;
		switch(Application.platform) {
			default:
			case RuntimePlatform.WindowsPlayer:
			case RuntimePlatform.WindowsEditor:
			case RuntimePlatform.LinuxPlayer:
				// Platforms not listed here use this folder too; an empty path would make loadDB throw.
				path = System.Environment.GetFolderPath (System.Environment.SpecialFolder.LocalApplicationData) + "/Zallelia Entertainment GmbH/Skyhill/Savegames";
				break;
			case RuntimePlatform.OSXEditor:
			case RuntimePlatform.OSXPlayer:
				path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
				Debug.Log("0 - " + path);
				// remove the "/Documents" at the end
				path = path.Replace("/Documents", string.Empty);
				Debug.Log("1 - " + path);
				// remove the "/Library/Containers/de.zallelia.skyhill/Data" at the end
				path = path.Replace("/Library/Containers/de.zallelia.skyhill/Data", string.Empty);
				Debug.Log("2 - " + path);
				// Strips the container prefix first so the sandbox path is appended exactly once
				// whether or not the app runs sandboxed.
				path += "/Library/Containers/de.zallelia.skyhill/Data/Library/Application Support/Zallelia Entertainment GmbH/Skyhill/Savegames";
				break;
		}
		
		Debug.Log("3 - " + path);
		
		return path;
	}
}
