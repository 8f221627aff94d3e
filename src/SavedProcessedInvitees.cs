/*
 * Holds a list of strings in one public field, created empty.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

internal class SavedProcessedInvitees
{
	public List<string> list = new List<string>();
}
