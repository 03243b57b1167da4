/*
 * Marks a string field as a path to a project asset. It stores the UnityEngine.Object-derived type
 * given to the constructor for code that reads the attribute.
 */
using System;
using UnityEngine;

/// <summary>
/// Describes a string property that is a path to a project asset. The path
/// can be validated using a UnityEngine.Object derived type passed to the
/// constructor.
/// </summary>
public class ResourcePathAttribute : PropertyAttribute {

    public Type resourceType;

    public ResourcePathAttribute(Type t)
    {
        this.resourceType = t;
    }
}
