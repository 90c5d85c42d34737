/*
 * Serializable grouping of one root object and two text wrappers, kept together as one field.
 */
using System;
using UnityEngine;
using CardGameDef;
using LitJson;
using SmartFoxClientAPI.Data;

using Random = UnityEngine.Random;


[Serializable]
public class NextTierInfo
{
	public GameObject Root;
	public TextMeshWrapper NextTierText;
	public TextMeshWrapper TierNumberText;
}
