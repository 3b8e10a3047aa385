/*
 * Model sizes 0 to 3, Small to Special; TinyP shares Small's value.
 */
using System.Security.Cryptography;
using LitJson;
using UnityEngine;

public enum ModelType : int
{
	Small = 0,
	Normal = 1,
	Large = 2,
	Special = 3,
	TinyP = Small
}
