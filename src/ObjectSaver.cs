/*
 * Captures a primitive GameObject's type, colour, world position and name in a serializable
 * snapshot, and converts it back into Unity values. Colour and position are stored as plain floats
 * in nested serializable classes, so the whole snapshot can go through BinarySaver.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

[System.Serializable]
public class ObjectSaver
{

    string objectType;
    ColorSL color;
    VectorSL position;
    public string objectName;

    // Definie your own method to access varibles :)
    public ObjectSaver(GameObject obj, PrimitiveType objectType)
    {
        // Only Capsule, Cube and Cylinder are recorded. Any other type leaves objectType null.
        switch (objectType)
        {
            case PrimitiveType.Capsule:
                this.objectType = "Capsule";
                break;
            case PrimitiveType.Cube:
                this.objectType = "Cube";
                break;
            case PrimitiveType.Cylinder:
                this.objectType = "Cylinder";
                break;
        }
        // The object must have a Renderer. Only the material's colour is kept.
        color = new ColorSL(obj.GetComponent<Renderer>().material.color);
        position = new VectorSL(obj.transform.position);
        objectName = obj.name;
    }

    public PrimitiveType GetObjectType()
    {
        switch (objectType)
        {
            case "Capsule":
                return PrimitiveType.Capsule;
            case "Cube":
                return PrimitiveType.Cube;
            case "Cylinder":
                return PrimitiveType.Cylinder;
            // Null or unknown names come back as Sphere. Because of this, a saved Sphere, Plane or
            // Quad loads as a Sphere.
            default:
                return PrimitiveType.Sphere;
        }
    }
    public Color GetColor()
    {
        return color.GetColor();
    }
    public Vector3 GetPosition()
    {
        return position.GetPosition();
    }

    [System.Serializable]
    public class ColorSL
    {

        float R;
        float G;
        float B;
        float A;

        public ColorSL(Color color)
        {
            R = color.r;
            G = color.g;
            B = color.b;
            A = color.a;
        }

        public Color GetColor()
        {
            return new Color(R, G, B, A);
        }
    }

    [System.Serializable]
    public class VectorSL
    {
        float X;
        float Y;
        float Z;

        public VectorSL(Vector3 pos)
        {
            X = pos.x; Y = pos.y; Z = pos.z;
        }

        public Vector3 GetPosition()
        {
            return new Vector3(X, Y, Z);
        }
    }
}
