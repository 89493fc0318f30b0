/*
 * Stores typed values in a tree of key-to-entry maps and persists the tree in a compact binary
 * format. Each entry records its type tag alongside its value. Getters return the default for
 * missing keys and throw on a type mismatch. Paths split on '.' or '/' walk child nodes, and the
 * last segment names the value. SaveToStream writes a count followed by each entry's type byte,
 * key and value, recursing into child nodes, and LoadFromStream reads that same layout back.
 * DataTree adds saving and loading files under Application.persistentDataPath.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class DataTreeNode {

	/// <summary>
	/// These byte values are written into saved data, so renumbering them breaks files that already
	/// exist.
	/// </summary>
	protected enum DataTypes : byte {
		Node = 0,

		Boolean = 1,
		Char = 2,
		Byte = 3,

		Int32 = 4,
		UInt32 = 5,
		Int64 = 6,
		UInt64 = 7,

		Float = 8,
		String = 9,
	}

	protected class DataEntry {
		public DataTypes DataType;
		public object DataObject;

		public DataEntry(DataTypes dtype, object value) {
			DataType = dtype;
			DataObject = value;
		}
	}

	protected Dictionary<string, DataEntry> _entries = new Dictionary<string, DataEntry>();
	
	public DataTreeNode() {

	}

	/// <summary>
	/// A missing key is added only when create is true, otherwise the call returns false. An
	/// existing key with another type is retyped when create is true and throws otherwise: an Int32
	/// "x" set through SetFloat with the default create becomes a Float.
	/// </summary>
	protected bool SetValue(string key, object value, DataTypes dtype, bool create) {
		DataEntry entry = null;
		
		_entries.TryGetValue(key, out entry);
		
		if (entry == null) {
			if (!create) return false;
			entry = new DataEntry(dtype, value);
			_entries.Add(key, entry);

		} else {
			if ((entry.DataType != dtype) && !create)
				throw new System.InvalidCastException(string.Format(
					"Invalid cast form '{0}' to '{1}' for '{2}'. (Overwriting is disabled)", dtype, entry.DataType, key));
			
			entry.DataType = dtype;
			entry.DataObject = value;
		}

		return true;
	}

	protected T GetValue<T>(string key, DataTypes dtype, T defaultValue) {
		DataEntry entry = null;

		_entries.TryGetValue(key, out entry);
		if (entry == null) return defaultValue;

		// Types must match exactly: an Int32 entry read with GetInt64 throws instead of
		// converting.
		if (entry.DataType != dtype)
			throw new System.InvalidCastException(string.Format(
				"Invalid cast form '{0}' to '{1}' for '{2}'", entry.DataType, dtype, key));

		return (T)entry.DataObject;
	}

	/// <summary>
	/// With create set, an existing non-node entry is replaced by an empty node. Otherwise a type
	/// mismatch either logs and returns null or throws, depending on returnNullIfError.
	/// </summary>
	protected DataTreeNode GetNodeInstance(string key, bool create, bool returnNullIfError) {
		DataEntry entry = null;
		
		_entries.TryGetValue(key, out entry);

		if (entry == null) {
			if (create) {
				DataTreeNode newNode = new DataTreeNode();
				_entries.Add(key, new DataEntry(DataTypes.Node, newNode));
				
				return newNode;

			} else {
				return null;
			}

		} else if (entry.DataType == DataTypes.Node) {
			return (DataTreeNode)entry.DataObject;

		} else { 
			if (create) {
				DataTreeNode newNode = new DataTreeNode();
				
				entry.DataType = DataTypes.Node;
				entry.DataObject = newNode;
				
				return newNode;

			} else {

				if (returnNullIfError) {
					Debug.Log(string.Format(
						"Invalid cast form '{0}' to '{1}' for '{2}'", entry.DataType, DataTypes.Node, key));
					
					return null;
					
				} else {
					throw new System.InvalidCastException(string.Format(
						"Invalid cast form '{0}' to '{1}' for '{2}'", entry.DataType, DataTypes.Node, key));
				}
			}
		}
	}

	protected DataTreeNode GetNodeInstance(string[] keys, int count, bool create, bool returnNullIfError) {
		DataTreeNode node = this;

		// Walks only the first count keys and stops at the first missing node, returning null.
		for (int i = 0; i < count; i++) {
			node = node.GetNodeInstance(keys[i], create, returnNullIfError);
			if (node == null) break;
		}

		return node;
	}

	protected bool SetValueWithPath(string path, object value, DataTypes dtype, bool create) {
		// For "a.b/c" the keys are [a, b, c] and count is 2, so nodes a and b are walked and c is
		// set inside b. A path with no separator gives count 0 and uses this node.
		string[] keys = path.Split('.', '/');
		int count = keys.Length - 1;

		// Throwing on error here means a non-node segment on the path throws when create is false
		// and is overwritten by a node when create is true.
		DataTreeNode node = GetNodeInstance(keys, count, create, false);
		if (node == null) return false;

		return node.SetValue(keys[count], value, dtype, create);
	}

	protected T GetValueWithPath<T>(string path, DataTypes dtype, T defaultValue) {
		string[] keys = path.Split('.', '/');
		int count = keys.Length - 1;
		
		// Reads pass returnNullIfError, so a bad intermediate segment logs and yields the default;
		// a type mismatch on the final key still throws.
		DataTreeNode node = GetNodeInstance(keys, count, false, true);
		if (node == null) return defaultValue;

		return node.GetValue<T>(keys[count], dtype, defaultValue);
	}

	public void SaveToStream(BinaryWriter stream) {
		// Null values are skipped below, so they are excluded here too; the count must equal the
		// entries written or LoadFromStream reads the wrong number.
		int written = 0;
		foreach (DataEntry e in _entries.Values)
			if (e.DataObject != null) written++;
		stream.Write(written);

		foreach (KeyValuePair<string, DataEntry> pair in _entries) {
			DataTypes type = pair.Value.DataType;
			object value = pair.Value.DataObject;

			if (value == null) continue;
			
			stream.Write((byte)type);
			// BinaryWriter writes the key with a length prefix, which ReadString expects.
			stream.Write(pair.Key);

			switch(type) {
			// Child nodes are written recursively in the same count-then-entries layout.
			case DataTypes.Node:	(value as DataTreeNode).SaveToStream(stream); break;
			
			case DataTypes.Boolean:	stream.Write((bool)pair.Value.DataObject); break;
			case DataTypes.Byte:	stream.Write((byte)pair.Value.DataObject); break;
			case DataTypes.Char:	stream.Write((char)pair.Value.DataObject); break;

			case DataTypes.Int32:	stream.Write((int)pair.Value.DataObject); break;
			case DataTypes.UInt32:	stream.Write((uint)pair.Value.DataObject); break;
			case DataTypes.Int64:	stream.Write((long)pair.Value.DataObject); break;
			case DataTypes.UInt64:	stream.Write((ulong)pair.Value.DataObject); break;

			case DataTypes.Float:	stream.Write((float)pair.Value.DataObject); break;
			case DataTypes.String:	stream.Write((string)pair.Value.DataObject); break;

			default:
				throw new System.NotSupportedException(string.Format("Type '{0}' is not supported", type));
			}
		}
	}

	public bool LoadFromStream(BinaryReader stream) {
		// Entries are merged into the existing map, overwriting matching keys. Returns false on
		// early end of data or a failed child, and throws on an unknown type byte.
		int count = stream.ReadInt32();

		for (int i = 0; i < count; i++) {
			// A peek of -1 means the stream ended before the declared count was reached.
			if (stream.PeekChar() == -1) {
				Debug.LogError("Data corrupted");
				return false;
			}
			
			string key = null;
			object value = null;
			DataTypes type = (DataTypes)stream.ReadByte();
			
			key = stream.ReadString();

			switch (type) {
			case DataTypes.Node:
				DataTreeNode node = new DataTreeNode();
				if (!node.LoadFromStream(stream)) return false;
				value = node;
				break;
			
			case DataTypes.Boolean:	value = stream.ReadBoolean(); break;
			case DataTypes.Byte:	value = stream.ReadByte(); break;
			case DataTypes.Char:	value = stream.ReadChar(); break;
			
			case DataTypes.Int32:	value = stream.ReadInt32(); break;
			case DataTypes.UInt32:	value = stream.ReadUInt32(); break;
			case DataTypes.Int64:	value = stream.ReadInt64(); break;
			case DataTypes.UInt64:	value = stream.ReadUInt64(); break;
			
			case DataTypes.Float:	value = stream.ReadSingle(); break;
			case DataTypes.String:	value = stream.ReadString(); break;
				
			default:
				throw new System.NotSupportedException(string.Format("Type '{0}' is not supported", type));
			}

			// The indexer lets a repeated key in the data replace the earlier value instead of
			// throwing.
			if (key != null && value != null)
				_entries[key] = new DataEntry(type, value);
		}

		return true;
	}

	// Public interface
	public bool Remove(string key) {
		return _entries.Remove(key);
	}

	// Public getters/setters
	public DataTreeNode GetNode(string path, bool create = false) {
		// Unlike value paths, every segment here is a node, so "a.b" returns node b inside a. A
		// missing segment gives null without create, and a non-node segment throws.
		string[] keys = path.Split('.', '/');
		int count = keys.Length;

		return GetNodeInstance(keys, count, create, false);
	}

	public bool SetNode(string key, DataTreeNode value, bool create = true) {
		return SetValueWithPath(key, value, DataTypes.Node, create);
	}
	
	public bool GetBoolean(string key, bool defaultValue) {
		return GetValueWithPath<bool>(key, DataTypes.Boolean, defaultValue);
	}

	public bool SetBoolean(string key, bool value, bool create = true) {
		return SetValueWithPath(key, value, DataTypes.Boolean, create);
	}

	public byte GetByte(string key, byte defaultValue) {
		return GetValueWithPath<byte>(key, DataTypes.Byte, defaultValue);
	}

	public bool SetByte(string key, byte value, bool create = true) {
		return SetValueWithPath(key, value, DataTypes.Byte, create);
	}

	public char GetChar(string key, char defaultValue) {
		return GetValueWithPath<char>(key, DataTypes.Char, defaultValue);
	}
	
	public bool SetChar(string key, char value, bool create = true) {
		return SetValueWithPath(key, value, DataTypes.Char, create);
	}

	public int GetInt32(string key, int defaultValue) {
		return GetValueWithPath<int>(key, DataTypes.Int32, defaultValue);
	}
	
	public bool SetInt32(string key, int value, bool create = true) {
		return SetValueWithPath(key, value, DataTypes.Int32, create);
	}

	public uint GetUInt32(string key, uint defaultValue) {
		return GetValueWithPath<uint>(key, DataTypes.UInt32, defaultValue);
	}

	public bool SetUInt32(string key, uint value, bool create = true) {
		return SetValueWithPath(key, value, DataTypes.UInt32, create);
	}

	public long GetInt64(string key, long defaultValue) {
		return GetValueWithPath<long>(key, DataTypes.Int64, defaultValue);
	}

	public bool SetInt64(string key, long value, bool create = true) {
		return SetValueWithPath(key, value, DataTypes.Int64, create);
	}
	
	public ulong GetUInt64(string key, ulong defaultValue) {
		return GetValueWithPath<ulong>(key, DataTypes.UInt64, defaultValue);
	}
	
	public bool SetUInt64(string key, ulong value, bool create = true) {
		return SetValueWithPath(key, value, DataTypes.UInt64, create);
	}

	public float GetFloat(string key, float defaultValue) {
		return GetValueWithPath<float>(key, DataTypes.Float, defaultValue);
	}
	
	public bool SetFloat(string key, float value, bool create = true) {
		return SetValueWithPath(key, value, DataTypes.Float, create);
	}

	public string GetString(string key, string defaultValue) {
		return GetValueWithPath<string>(key, DataTypes.String, defaultValue);
	}
	
	public bool SetString(string key, string value, bool create = true) {
		return SetValueWithPath(key, value, DataTypes.String, create);
	}
}

public class DataTree : DataTreeNode {

	public DataTree() {
	}

	public bool SaveToFile(string name) {
		bool result = false;
		// The name is appended to the persistent data folder and may contain subfolders.
		string path = Application.persistentDataPath+"/"+name;
		FileStream fs = null;
		
		try {
			// File.Create truncates any existing file, so a save that fails partway can leave it
			// incomplete.
			fs = File.Create(path);
			
			BinaryWriter binWriter = new BinaryWriter(fs);
			SaveToStream(binWriter);
			
			binWriter.Close();
			result = true;
			
		} catch {
			if (fs != null) fs.Close();
		}

		return result;
	}

	public bool LoadFromFile(string name) {
		bool result = false;
		// The tree is cleared first, so a failed load leaves it empty, or partly filled if reading
		// stops midway.
		_entries.Clear();
		string path = Application.persistentDataPath+"/"+name;
		FileStream fs = null;
		
		try {
			fs = File.OpenRead(path);
			
			BinaryReader binReader = new BinaryReader(fs);
			result = LoadFromStream(binReader);
			
			binReader.Close();
			
		} catch {
			if (fs != null) fs.Close();
		}

		return result;
	}
}
