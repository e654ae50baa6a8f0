/*
 * Lets Unity serialize a dictionary by mirroring it into parallel key and value arrays. Before
 * serialization every entry is copied out at matching indices; after deserialization the
 * dictionary is rebuilt from those arrays, which are then dropped. The empty subclasses close the
 * generic type and carry [Serializable] so it can be used as a field.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public abstract class SerializableDictionary<K, V> : ISerializationCallbackReceiver
{

    [SerializeField]
    private K[] keys;
    [SerializeField]
    private V[] values;

    // generics extend for specifics types below
    public Dictionary<K, V> dictionary;




    /// <summary>
    /// A freshly constructed instance has no dictionary until deserialized, so this factory
    /// supplies an empty one.
    /// </summary>
    public static T New<T>() where T : SerializableDictionary<K, V>, new()
    {
        var dict = new T();

        dict.dictionary = new Dictionary<K, V>();

        return dict;
    }


    // Unpack the dictionary and insert the values
    // cf serialisation API of Unity
    public void OnAfterDeserialize()
    {
        var count = this.keys.Length;

        this.dictionary = new Dictionary<K, V>(count);

        for (var i = 0; i != count; ++i)
        {
            // Indexer assignment means a repeated key keeps the last value rather than throwing.
            this.dictionary[this.keys[i]] = this.values[i];
        }

        this.keys = null;
        this.values = null;
    }


    // Pack the dictionary and extract the values
    // cf serialisation API of Unity
    public void OnBeforeSerialize()
    {
        var count = this.dictionary.Count;

        this.keys = new K[count];
        this.values = new V[count];

        var i = 0;

        foreach (var kvp in this.dictionary)
        {
            this.keys[i] = kvp.Key;
            this.values[i] = kvp.Value;
            ++i;
        }
    }

}


[System.Serializable]
public class StringIntDictionary : SerializableDictionary<string, int>
{

}


[System.Serializable]
public class GameObjectFloatDictionary : SerializableDictionary<GameObject, float>
{

}


[System.Serializable]
public class StringAmgDictionary : SerializableDictionary<string, AudioMixerGroup>
{

}
