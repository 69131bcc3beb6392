/*
 * Rebuilds the tutorial log label each time the object is enabled from every tutorial marked Seen.
 * Each entry is inserted at the front, so tutorials later in the enum end up higher in the text.
 * Bracketed tags are stripped from the localized text, and a missing tutorial is logged and
 * skipped.
 */
using UnityEngine;
using System;
using System.Text;

public class TutorialDisplay : MonoBehaviour
{
    [SerializeField]
    UILabel m_label;

    StringBuilder m_builder = new StringBuilder();

    void OnEnable()
    {
        // Cleared first, so entries don't pile up across enables.
        m_builder.Length = 0;

        

        //Append all tutorials (if seen)
        foreach (AdvisorDataFile.ETutorialType type in Enum.GetValues(typeof(AdvisorDataFile.ETutorialType)))
        {
            // Max marks the end of the enum, not a tutorial.
            if (type == AdvisorDataFile.ETutorialType.Max)
                continue;

            var tutorial = AdvisorDataFile.Data.GetTutorial(type);
            //if tutorial hasnt been found in the datafile
            if (tutorial==null)
            {
                Debug.LogError("No tutorial data found for \\" + type + "\"");
                continue;

            }



            if (tutorial.Seen)
            {
                // Inserts at position 0 go in reverse, so each entry reads as text, a dashed line,
                // then two blank lines.
                m_builder.Insert(0, "\n\n");

                string label = Localization.Get(tutorial.DialogLocKey);
                // Removes the first [...] pair each pass, so "[b]Go[/b] now" becomes "Go now";
                // stops when the first ']' comes before the first '['.
                while (label.Contains("["))
                {
                    int start = label.IndexOf('[');
                    int end = label.IndexOf(']');
                    if (end > start)
                    {
                        label = label.Remove(start, end - start + 1);
                    }
                    else
                        break;
                }

                m_builder.Insert(0, "\n---------------------------------------------------------------");

                m_builder.Insert(0, label);
            }

        }

        //Assign to label
        m_label.text = m_builder.ToString();



    }
}
