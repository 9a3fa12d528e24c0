/*
 * A talkable board entity that serves lines from dialogue trees. Trees wait in queuedTrees until
 * all their conditions pass, then a copy moves into dialogueTrees, and GetDialogue reads from the
 * first active tree. When a tree runs out of lines, its next tree is queued, its linger message is
 * kept and the tree is dropped. UpdateDialogue shows the notification child only while an active
 * tree exists.
 */
using System.Collections.Generic;
using UnityEngine;
public class DialogueEntity : BoardEntity
{
    [SerializeField] public List<DialogueTree> dialogueTrees = new List<DialogueTree>();
    [SerializeField] public List<DialogueTree> queuedTrees = new List<DialogueTree>();

    SpriteRenderer m_Notification;

    string linger = "...";

    int discussionCount;

    List<string> deliveredDialogues;

    bool hasDialogue = false;

    protected override void OnAwake()
    {
        m_Notification = transform.GetChild(0).GetComponent<SpriteRenderer>();

        UpdateDialogue();
    }

    void EvaluateTrees()
    {
        int i = 0;
        while (i < queuedTrees.Count)
        {
            if (Evaluate(queuedTrees[i]))
            {
                // Instantiate copies the tree, so removing lines from it later leaves the original
                // asset untouched.
                dialogueTrees.Add(Instantiate(queuedTrees[i]));
                queuedTrees.RemoveAt(i);
            }
            else
            {
                i++;
            }
        }
    }

    bool Evaluate(DialogueTree t)
    {
        if (t.m_Conditions.Count < 1)
        {
            return true;
        }

        bool pass = true;

        for (int i = 0; i < t.m_Conditions.Count; i++)
        {
            ConditionType condition = t.m_Conditions[i].m_Condition;
            if (condition == ConditionType.Death)
            {
                // Conditions combine with AND: a tree that needs 3 deaths passes once the stored
                // death count reaches 3.
                pass &= PlayerPrefs.GetInt("PP_DeathCount", 0) >= t.m_Conditions[i].m_ConditionValue;
            }
        }

        return pass;
    }

    public DialogueObject GetDialogue()
    {
        if (queuedTrees.Count > 0)
        {
            EvaluateTrees();
        }

        if (dialogueTrees.Count > 0)
        {
            // discussionCount cycles through the repeatable lines: with 2 lines, a count of 3
            // picks index 1.
            int selection = discussionCount % dialogueTrees[0].dialogues.Count;

            DialogueObject selectedDialogue = dialogueTrees[0].dialogues[selection];

            // A once line is removed rather than counted, so the same index then points at the
            // line that followed it.
            if (selectedDialogue.once)
            {
                dialogueTrees[0].dialogues.RemoveAt(selection);
                if (dialogueTrees[0].dialogues.Count < 1)
                {
                    if (dialogueTrees[0].m_Next != null)
                    {
                        queuedTrees.Add(Instantiate(dialogueTrees[0].m_Next));
                    }
                    if (dialogueTrees[0].lingerMessage.Length > 0)
                    {
                        linger = dialogueTrees[0].lingerMessage;
                    }
                    else
                    {
                        linger = "...";
                    }
                    dialogueTrees.RemoveAt(0);
                    // Restarts the cycle for the next tree.
                    discussionCount = 0;
                }
            }
            else
            {
                discussionCount++;
            }

            UpdateDialogue();

            return selectedDialogue;
        }
        else
        {
            UpdateDialogue();
            return null;
        }
    }

    public void UpdateDialogue()
    {
        if (queuedTrees.Count > 0)
        {
            EvaluateTrees();
        }

        hasDialogue = dialogueTrees.Count > 0;

        m_Notification.gameObject.SetActive(hasDialogue);
    }
}
