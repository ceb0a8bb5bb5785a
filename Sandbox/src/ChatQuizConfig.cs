/*
 * Describes one three-choice quiz, either a table row whose texts come from localization keys
 * built from id, or a regional-food question built at runtime by InitReginalFoodQuiz, which stores
 * its texts directly and sets bDynamicGenerated so the text getters return them. The correct
 * choice is whichever of rsp2Answer1 to rsp2Answer3 has a positive first element; IsAnswerCorrect
 * compares an answer number from 1 to 3 against it, and GetAnswerString turns that number into a
 * letter prefix.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
public class ChatQuizConfig
{
    public int id;
    public int category; //策略、经济、食物、常识、菜单...
    public int hardness; //难度
    public string quizText;
    public string answer1;
    public string answer2;
    public string answer3;
    public int relevance; 
    public List<int> rsp2Answer1;
    public List<int> rsp2Answer2;
    public List<int> rsp2Answer3;
    public List<int> rspTxt2Answer1;
    public List<int> rspTxt2Answer2;
    public List<int> rspTxt2Answer3;

    /// <summary>
    /// Set only by InitReginalFoodQuiz; it switches QuizText and the three answer getters from key
    /// lookups to the stored strings.
    /// </summary>
    private bool bDynamicGenerated = false;

    public string Tip
    {
        get
        {
            // Always looks up by id, even for a generated quiz, so a generated quiz shows the tip
            // for whatever id it was given.
            return App.StringResCtrl.GetMutiText("quzi_tip_" + this.id);
        }
    }

    public bool IsAnswerCorrect(int answerId)
    {
        // An answerId of 0 also matches when no list marks a correct answer, since
        // GetCorrectAnswer then returns 0.
        return this.GetCorrectAnswer() == answerId;
    }

    //获取正确答案的ID
    public int GetCorrectAnswer()
    {
        // Checks answers in order 1, 2, 3 and stops at the first list whose first element is above
        // 0, so a later positive entry is ignored; each list it reaches must hold at least one
        // element or the index throws. Returns 0 when none is positive.
        int gCorrectAnswer = 0;
        if (this.rsp2Answer1[0] > 0)
        {
            gCorrectAnswer = 1;
        }
        else if (this.rsp2Answer2[0] > 0)
        {
            gCorrectAnswer = 2;
        }
        else if (this.rsp2Answer3[0] > 0)
        {
            gCorrectAnswer = 3;
        }
        return gCorrectAnswer;
    }
    public string QuizText
    {
        get
        {
            if (bDynamicGenerated)
            {
                return this.quizText;
            }
            return App.StringResCtrl.GetMutiText("quiz_" + this.id);
        }
    }
    public string Answer1
    {
        get
        {
            if (bDynamicGenerated)
            {
                return this.answer1;
            }
            // Answers use the quiz key plus a letter suffix: id 5 reads "quiz_5_a", "quiz_5_b" and
            // "quiz_5_c".
            return App.StringResCtrl.GetMutiText("quiz_" + this.id + "_a");
        }
    }

    public string Answer2
    {
        get
        {
            if (bDynamicGenerated)
            {
                return this.answer2;
            }

            return App.StringResCtrl.GetMutiText("quiz_" + this.id + "_b");
        }
    }
    public string Answer3
    {
        get
        {
            if (bDynamicGenerated)
            {
                return this.answer3;
            }
            return App.StringResCtrl.GetMutiText("quiz_" + this.id + "_c");
        }
    }

    public static string GetAnswerString(int answerId)
    {
        string res = "";
        // Any number other than 1, 2 or 3, including the 0 from GetCorrectAnswer, gives an empty
        // prefix.
        if (answerId == 1)
        {
            res = "A ";
        }
        else if (answerId == 2)
        {
            res = "B ";
        }
        else if (answerId == 3)
        {
            res = "C ";
        }
        return res;
    }



    public void InitReginalFoodQuiz(int id, BagItemConfig foodCfg)
    {
        // Overwrites id, so Tip now looks up the key for the passed id.
        this.id = id;
        category = 3;
        hardness = 1;
        quizText = foodCfg.Name + App.StringResCtrl.GetMutiText("quiz_whichCity");
        // Set before any getter runs so QuizText and the answers return the strings built below
        // instead of key lookups.
        bDynamicGenerated = true;
        // Unity's integer Random.Range excludes the upper bound, so gRandom is 1, 2 or 3 and picks
        // which slot holds the right city.
        int gRandom = UnityEngine.Random.Range(1, 4);
        if (gRandom == 1)
        {
            // The correct slot gets the food's own city, a first response value of 1 so
            // GetCorrectAnswer picks it, and response text 9004; the other two slots get cities
            // from GetRandomCityIdExcept with 0 and 9005. The two branches below repeat this with
            // the slots rotated.
            this.answer1 = App.StringResCtrl.GetMutiText("city_" + foodCfg.cityId);
            this.rsp2Answer1 = new List<int>();
            this.rspTxt2Answer1 = new List<int>();
            this.rsp2Answer1.Add(1);
            this.rspTxt2Answer1.Add(9004);

            this.answer2 = App.StringResCtrl.GetMutiText("city_" + App.Game.GDHolder.GetRandomCityIdExcept(foodCfg.cityId));
            this.rsp2Answer2 = new List<int>();
            this.rspTxt2Answer2 = new List<int>();
            this.rsp2Answer2.Add(0);
            this.rspTxt2Answer2.Add(9005);

            this.answer3 = App.StringResCtrl.GetMutiText("city_" + App.Game.GDHolder.GetRandomCityIdExcept(foodCfg.cityId));
            this.rsp2Answer3 = new List<int>();
            this.rspTxt2Answer3 = new List<int>();
            this.rsp2Answer3.Add(0);
            this.rspTxt2Answer3.Add(9005);
        }
        if (gRandom == 2)
        {
            this.answer2 = App.StringResCtrl.GetMutiText("city_" + foodCfg.cityId);
            this.rsp2Answer2 = new List<int>();
            this.rspTxt2Answer2 = new List<int>();
            this.rsp2Answer2.Add(1);
            this.rspTxt2Answer2.Add(9004);

            this.answer1 = App.StringResCtrl.GetMutiText("city_" + App.Game.GDHolder.GetRandomCityIdExcept(foodCfg.cityId));
            this.rsp2Answer1 = new List<int>();
            this.rspTxt2Answer1 = new List<int>();
            this.rsp2Answer1.Add(0);
            this.rspTxt2Answer1.Add(9005);

            this.answer3 = App.StringResCtrl.GetMutiText("city_" + App.Game.GDHolder.GetRandomCityIdExcept(foodCfg.cityId));
            this.rsp2Answer3 = new List<int>();
            this.rspTxt2Answer3 = new List<int>();
            this.rsp2Answer3.Add(0);
            this.rspTxt2Answer3.Add(9005);
        }
        if (gRandom == 3)
        {
            this.answer3 = App.StringResCtrl.GetMutiText("city_" + foodCfg.cityId);
            this.rsp2Answer3 = new List<int>();
            this.rspTxt2Answer3 = new List<int>();
            this.rsp2Answer3.Add(1);
            this.rspTxt2Answer3.Add(9004);

            this.answer1 = App.StringResCtrl.GetMutiText("city_" + App.Game.GDHolder.GetRandomCityIdExcept(foodCfg.cityId));
            this.rsp2Answer1 = new List<int>();
            this.rspTxt2Answer1 = new List<int>();
            this.rsp2Answer1.Add(0);
            this.rspTxt2Answer1.Add(9005);

            this.answer2 = App.StringResCtrl.GetMutiText("city_" + App.Game.GDHolder.GetRandomCityIdExcept(foodCfg.cityId));
            this.rsp2Answer2 = new List<int>();
            this.rspTxt2Answer2 = new List<int>();
            this.rsp2Answer2.Add(0);
            this.rspTxt2Answer2.Add(9005);
        }
    }
}
