/*
 * Assets for a tree of dialogue sets, its unlock conditions, the message kept after it ends and
 * the tree queued next; each condition pairs a type with a threshold.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "NewDialogueTree", menuName = "ScriptableObjects/Dialogue Tree", order = 1)]
public class DialogueTree : ScriptableObject
{
    public string dialogueTreeName = "NewDialogueTree";
    public List<DialogueObject> dialogues;
    public List<DialogueCondition> m_Conditions = new List<DialogueCondition>();
    public string lingerMessage;
    public DialogueTree m_Next;
}

[System.Serializable]
public class DialogueCondition
{
    public ConditionType m_Condition;
    public int m_ConditionValue;

}
