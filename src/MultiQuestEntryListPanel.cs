/*
 * Empty panel type that only inherits TweenAnimatorBasePanel behavior for the multi-quest entry
 * list.
 */
using UnityEngine;

public class MultiQuestEntryListPanel : TweenAnimatorBasePanel
{
}
