/*
 * Declares an empty DrawThoughtCloudRT_script class with no members.
 */
using System.Xml.Serialization;
using UnityEngine;

public class DrawThoughtCloudRT_script
{
}
