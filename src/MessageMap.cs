/*
 * Maps each registered type's simple name to the type, so a command string can be turned back into
 * a type; AddType rethrows a duplicate name as a plain Exception, and GetTypeByName returns null
 * for unknown names.
 */
using System;
using System.Collections.Generic;

public class MessageMap
{
    public Dictionary<string, Type> mTypeMap = new Dictionary<string, System.Type>();

    public MessageMap()
    {

    }
    public bool AddType(Type type)
    {
        try
        {
            mTypeMap.Add(type.Name, type);
            return true;
        }
        catch (System.ArgumentException e)
        {
            throw new System.Exception("MessageMap AddType error:" + type.Name + " message:" + e.Message);
        }
    }
    public Type GetTypeByName(string name)
    {
        Type t;
        if (!mTypeMap.TryGetValue(name, out t))
        {
            return null;
        }
        return t;
    }
}
