/*
 * Shows an NPC portrait with its name and relation info, taken either from a live character or
 * from a people config. Each Init stores its source and redraws. A null source hides the portrait
 * and the bar and clears both labels.
 */
using UnityEngine;

public class NPCAvatarItem : MonoBehaviour
{
    public roleImageNGUINew role;
    public UILabel roleName;
    public UILabel relationType;
    public UISlider relationPBar;

    private Sandbox.Character c;
    private PeopleConfig people;

    public void Init(Sandbox.Character role)
    {
        this.c = role;
        Refresh();
    }

    public void Init(PeopleConfig role, int mood = (int)CharAnim2D.ExpressionType.Exp_Normal)
    {
        this.people = role;
        RefreshUsePeople(mood);
    }

    public void Refresh()
    {

        if (c == null)
        {
            role.gameObject.SetActive(false);
            roleName.text = "";
            relationType.text = "";
            relationPBar.gameObject.SetActive(false);
            return;
        }

        role.gameObject.SetActive(true);
        relationPBar.gameObject.SetActive(true);

        // The character path turns on the relation bar but leaves the relationType text as it was.
        role.SetBodyParts(c.bodyParam, c.gender, "", 0);

        roleName.text = c.GetFullName();
    }

    public void RefreshUsePeople(int mood = (int)CharAnim2D.ExpressionType.Exp_Normal)
    {

        if (people == null)
        {
            role.gameObject.SetActive(false);
            roleName.text = "";
            relationType.text = "";
            relationPBar.gameObject.SetActive(false);
            return;
        }

        role.gameObject.SetActive(true);
        // The config path hides the bar and puts the base salary, prefixed with "$", in the
        // relation label. Both of these widgets are null-checked here.
        if (this.relationPBar != null)
        {
            relationPBar.gameObject.SetActive(false);
        }

        role.SetBodyParts(people.bodyParam, people.gender, "", 0);
        // mood arrives as an int and is converted to an expression; by default it is the normal
        // expression.
        role.SetEmotion(roleImageNGUINew.ConvertMood2Expression(mood));

        roleName.text = people.Name;

        if (this.relationType != null)
            relationType.text = "$" + people.baseSalary;
    }
}
