/*
 * Shows one quiz contestant's avatar, chosen answer, right-or-wrong mark and running score, and
 * hides the answer and mark two seconds after each result.
 */
using UnityEngine;

public class ContestantItem : MonoBehaviour {

    public NPCAvatarItem avatar;
    public GameObject answerGroup;
    public UILabel lb_answer;
    public GameObject correctGroup;
    public UISprite sp_correct;
    public UILabel lb_score;

    private PeopleConfig people;
    private int score;

    public void Init(PeopleConfig people)
    {
        this.people = people;
        avatar.Init(people, 2);
        lb_score.text = "";
        answerGroup.SetActive(false);
        correctGroup.SetActive(false);
    }

    public void ShowAnswer(int answerId)
    {
        answerGroup.SetActive(true);
        // Ids 1, 2 and 3 map to A, B and C; any other id keeps the previous letter.
        if (answerId == 1)
            lb_answer.text = "A";
        else if (answerId == 2)
            lb_answer.text = "B";
        if (answerId == 3)
            lb_answer.text = "C";
    }

    public void ShowResult(bool bCorrect)
    {
        correctGroup.SetActive(true);
        if (bCorrect)
        {
            sp_correct.spriteName = "ui_checker_yes";
            // The score carries across results and Init does not reset it, so three correct
            // answers show 30.
            score += 10;
        }
        else
        {
            sp_correct.spriteName = "ErrorIcon";
        }
        lb_score.text = score + "分";

        Invoke("HideResult", 2);

    }

    void HideResult()
    {
        answerGroup.SetActive(false);
        correctGroup.SetActive(false);
    }
}
