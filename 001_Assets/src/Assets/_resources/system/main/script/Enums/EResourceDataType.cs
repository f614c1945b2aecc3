/*
 * Kinds of resource data, numbered from LOCAL at 0.
 */
using UnityEngine;

//////////////////////////////
//	リソースタイプ
//
public enum EResourceDataType
{
	LOCAL = 0,
	BUNDLE,
	TEXTURE,
	TEXT,
	EXTERNAL_TEXTURE,
	BINARY,
	SPLIT_BUNDLE,
}
