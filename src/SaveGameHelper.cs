/*
 * Writes and reads save data in BinaryFormatter or Unity JSON format, stored either as a file
 * under the persistent data path or as a PlayerPrefs string. The caller chooses format and
 * container on every call. Binary data bound for PlayerPrefs is Base64-encoded so it fits in a
 * string, and Deserialize reverses that, so Save and Load must be given the same format and
 * container for a key. Errors inside Save, Load and Delete are caught and turned into false or
 * default(T) instead of being thrown. Binary reads go through a binder that limits which types can
 * be created.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class SaveGameHelper
{
    public static bool IsInitialized { get { return _isInitialized; } }
    private static bool _isInitialized = false;
    private static Dictionary<string, SaveGameFormat> _saveGameFormatByKey = new Dictionary<string, SaveGameFormat>();
    public static void Init()
    {
        if (!_isInitialized)
        {
            _isInitialized = true;
        }
    }
    /// <summary>
    /// Only clears the flag, so a later Init sets it again.
    /// </summary>
    public static void Exit()
    {
        _isInitialized = false;
    }
    public static bool IsCloudAvailable()
    {
        return false;
    }

    /// <summary>
    /// Returns true when the data was written and false when anything threw. An unknown format or
    /// container is also reported by throwing inside the try.
    /// </summary>
    public static bool Save(object objectToSave, SaveGameFormat format, SaveGameContainer container, string filenameOrPlayerPrefsKey)
    {
        DebugHelper.Log("saving " + filenameOrPlayerPrefsKey + " (" + format.ToString() + " " + container.ToString() + ")", true);

        try
        {
            // compute path
            string path = GetSavePath(filenameOrPlayerPrefsKey);

            // save
            if (format == SaveGameFormat.Binary)
            {
                BinaryFormatter bf = new BinaryFormatter();

                // save to file
                if (container == SaveGameContainer.File)
                {
                    // FileMode.Create replaces any earlier file of that name.
                    using (FileStream fs = new FileStream(path, FileMode.Create))
                    {
                        bf.Serialize(fs, objectToSave);
                    }
                }
                // save to pp
                else if (container == SaveGameContainer.PlayerPrefs)
                {
                    using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                    {
                        bf.Serialize(ms, objectToSave);
                        // PlayerPrefs stores strings, so the serialized bytes are Base64-encoded;
                        // Deserialize reverses this.
                        string binaryString = System.Convert.ToBase64String(ms.ToArray());
                        PlayerPrefs.SetString(filenameOrPlayerPrefsKey, binaryString);
                        // PlayerPrefs.Save writes the change to disk now instead of waiting for
                        // the application to quit.
                        PlayerPrefs.Save();
                    }
                }
                else
                {
                    throw new Exception("container unknown");
                }
            }
            else if (format == SaveGameFormat.Json)
            {
                // serialize
                string json = JsonUtility.ToJson(objectToSave);

                // save to pp
                if (container == SaveGameContainer.PlayerPrefs)
                {
                    // save
                    PlayerPrefs.SetString(filenameOrPlayerPrefsKey, json);
                    PlayerPrefs.Save();
                }
                // save to file
                else if (container == SaveGameContainer.File)
                {
                    // WriteAllText replaces the file if it exists and writes UTF-8, which the
                    // UTF-8 read in Load matches.
                    File.WriteAllText(path, json);
                }
                else
                {
                    throw new Exception("container unknown");
                }
            }
            else
            {
                throw new Exception("format unknown");
            }
        }
        catch (Exception e)
        {
            DebugHelper.LogException(e);
            return false;
        }
        return true;
    }
    public static bool SaveToCloud(object objectToSave, SaveGameFormat format, string filenameOrPlayerPrefsKey)
    {
        bool result = false;

        try
        {
            // compute path
            string path = GetSavePath(filenameOrPlayerPrefsKey);

            if (format != SaveGameFormat.Binary)
            {
                if (format == SaveGameFormat.Json)
                {
                    // serialize
                    JsonUtility.ToJson(objectToSave);
                }
                else
                {
                    throw new Exception("format unknown");
                }
            }
        }
        catch (Exception e)
        {
            DebugHelper.LogException(e);
            return false;
        }
        return result;
    }

    public static T Load<T>(SaveGameFormat format, SaveGameContainer container, string filenameOrPlayerPrefsKey)
    {
        DebugHelper.Log("loading " + filenameOrPlayerPrefsKey + " " + format.ToString() + " " + container.ToString());

        T result = default(T);
        // A missing file or key returns default(T) without error. DoesSaveGameExist runs before
        // the try, so an unknown container throws to the caller here.
        if (!DoesSaveGameExist(container, filenameOrPlayerPrefsKey))
        {
            DebugHelper.Log("Savegame " + filenameOrPlayerPrefsKey + " does not exist, returning default");
            return result;
        }
        try
        {
            // load
            if (container == SaveGameContainer.File)
            {
                // compute path
                string path = GetSavePath(filenameOrPlayerPrefsKey);

                if (format == SaveGameFormat.Binary)
                {
                    // The binder makes deserialization refuse any type outside the save game's own
                    // types.
                    BinaryFormatter bf = new BinaryFormatter { Binder = new SaveGameBinder() };
                    using (FileStream fs = new FileStream(path, FileMode.Open))
                    {
                        // An empty file yields default(T) instead of a deserialization error.
                        if (fs.Length > 0)
                        {
                            result = (T)bf.Deserialize(fs);
                        }
                    }
                }
                else if (format == SaveGameFormat.Json)
                {
                    result = JsonUtility.FromJson<T>(File.ReadAllText(path, System.Text.Encoding.UTF8));
                }
                else
                {
                    throw new Exception("format unknown");
                }
            }
            else if (container == SaveGameContainer.PlayerPrefs)
            {
                // GetString returns the stored text, which is Base64 for binary or JSON text, and
                // Deserialize decodes it according to the format.
                result = Deserialize<T>(format, PlayerPrefs.GetString(filenameOrPlayerPrefsKey));
            }
            else
            {
                throw new Exception("container unknown");
            }
        }
        catch (Exception e)
        {
            DebugHelper.LogException(e);
            // Any failure, such as a corrupt file or a type the binder refuses, gives default(T),
            // the same result as a missing save.
            return default(T);
        }
        return result;
    }

    public static void LoadFromCloud(SaveGameFormat format, string filenameOrPlayerPrefsKey)
    {
    }

    /// <summary>
    /// Returns false on any exception, without logging. File.Delete does not throw when the file is
    /// absent, so deleting a missing file save still returns true.
    /// </summary>
    public static bool Delete(SaveGameContainer container, string filenameOrPlayerPrefsKey)
    {
        try
        {
            // delete file
            if (container == SaveGameContainer.File)
            {
                File.Delete(GetSavePath(filenameOrPlayerPrefsKey));
            }
            // delete pp
            else if (container == SaveGameContainer.PlayerPrefs)
            {
                PlayerPrefs.DeleteKey(filenameOrPlayerPrefsKey);
                PlayerPrefs.Save();
            }
            else
            {
                throw new Exception("container unknown");
            }
        }
        catch (Exception)
        {
            return false;
        }
        return true;
    }
    
    /// <summary>
    /// Throws for an unknown container instead of returning false.
    /// </summary>
    public static bool DoesSaveGameExist(SaveGameContainer container, string filenameOrPlayerPrefsKey)
    {
        if (container == SaveGameContainer.File)
        {
            return File.Exists(GetSavePath(filenameOrPlayerPrefsKey));
        }
        else if (container == SaveGameContainer.PlayerPrefs)
        {
            return PlayerPrefs.HasKey(filenameOrPlayerPrefsKey);
        }
        else
        {
            throw new Exception("container unknown");
        }
    }

    private static string GetSavePath(string filename)
    {
        // E.g. 'save.dat' becomes <persistentDataPath>/save.dat.
        return Path.Combine(Application.persistentDataPath, filename);
    }

    public static T Deserialize<T>(SaveGameFormat format, string data)
    {
        if (format == SaveGameFormat.Binary)
        {
            // FromBase64String throws a FormatException on text that is not Base64. Callers other
            // than Load get that exception directly.
            byte[] binaryData = System.Convert.FromBase64String(data);
            BinaryFormatter bf = new BinaryFormatter { Binder = new SaveGameBinder() };
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream(binaryData))
            {
                return (T)bf.Deserialize(ms);
            }
        }
        else if (format == SaveGameFormat.Json)
        {
            return JsonUtility.FromJson<T>(data);
        }
        else
        {
            throw new Exception("format unknown");
        }
    }

    private static void OnApplicationLostFocus()
    {
    }

    /// <summary>
    /// Lets a binary save build only the game's own types and lists and arrays of them, so a save
    /// file cannot make the formatter create any other type.
    /// </summary>
    private sealed class SaveGameBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // Type.GetType returns null for a name it cannot resolve, which is refused like a
            // disallowed type. The SerializationException aborts the whole Deserialize call.
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !IsSaveGameType(type))
            {
                throw new SerializationException("Type not allowed in a save game: " + typeName);
            }
            return type;
        }

        private static bool IsSaveGameType(Type type)
        {
            // Arrays and List<T> are accepted only when their element type is, checked
            // recursively: List<int[]> passes via int, while a Dictionary or any other generic
            // type is refused.
            if (type.IsArray)
            {
                return IsSaveGameType(type.GetElementType());
            }
            if (type.IsGenericType)
            {
                return type.GetGenericTypeDefinition() == typeof(List<>) && IsSaveGameType(type.GetGenericArguments()[0]);
            }
            // Besides primitives and string, any type declared in the same assembly as
            // SaveGameHelper is allowed.
            return type.IsPrimitive || type == typeof(string) || type.Assembly == typeof(SaveGameHelper).Assembly;
        }
    }
}
