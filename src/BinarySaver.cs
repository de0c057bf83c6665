/*
 * Writes any serializable object graph to a file with BinaryFormatter and reads it back. Save
 * truncates or creates the target file. Load returns null when the file does not exist.
 * Serialization errors are logged through Debug.Log and then rethrown, and the finally blocks
 * close the stream on both success and failure.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

// Class to save / load any entity in Binary
// #WontRefactor since its completely changing parsing, just use as-is
public static class BinarySaver
{

    // Save Any object here
    public static void Save(object obj, string fileName)
    {
        // FileMode.Create overwrites an existing file. If this constructor throws, the try block
        // is never entered, so there is no stream to close.
        FileStream fileStream = new FileStream(fileName, FileMode.Create);
        BinaryFormatter binSerializer = new BinaryFormatter();

        try
        {
            binSerializer.Serialize(fileStream, obj);
        }
        catch (System.Runtime.Serialization.SerializationException ex)
        {
            Debug.Log("Failed to serialize. Reason: " + ex.Message);
            // A bare throw keeps the original stack trace. Exception types other than
            // SerializationException skip the log but still close the stream.
            throw;
        }
        finally
        {
            fileStream.Close();
        }
    }

    // Load Objects from a bin file
    public static object Load(string fileName)
    {
        // A missing file is not treated as an error. Callers must handle a null result.
        if (!File.Exists(fileName))
        {
            return null;
        }
        FileStream fileStream = new FileStream(fileName, FileMode.Open);
        object obj = null;
        try
        {
            BinaryFormatter binSerializer = new BinaryFormatter();
            obj = binSerializer.Deserialize(fileStream);
        }
        catch (System.Runtime.Serialization.SerializationException ex)
        {
            Debug.Log("Failed to deserialize. Reason: " + ex.Message);
            throw;
        }
        finally
        {
            fileStream.Close();
        }
        return obj;
    }




}
