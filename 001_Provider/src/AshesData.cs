/*
 * Serializable class with no fields; its constructor sets no state.
 */
using UnityEngine;
using System;

[Serializable]
public class AshesData
{
    public AshesData()
    {}    


}
