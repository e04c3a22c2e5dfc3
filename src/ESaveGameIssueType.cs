/*
 * Save game issues as bytes: none, missing file, read error or parsing error.
 */
using UnityEngine;


public enum ESaveGameIssueType : byte {

	None,
	FileNotFound,
	FileReadError,
	FileParsingError
}
