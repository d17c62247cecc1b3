/*
 * Empty marker attributes that SimpleProperties uses to tag its elastic and plastic properties.
 */
using System;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.Core.ShapeCalculator
{
    public class ElasticAttribute : Attribute
    {
    }

    public class PlasticAttribute : Attribute
    {
    }
}
