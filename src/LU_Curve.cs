/*
 * Empty public class with no members beyond the default constructor.
 */
using UnityEngine;
using System.Xml.Serialization;

public class LU_Curve
{
}
