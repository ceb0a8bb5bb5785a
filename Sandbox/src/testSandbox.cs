/*
 * Debug screen for the sandbox world. Start seeds Unity's random generator from the clock and
 * creates a World, and OnGUI draws three columns on every GUI pass. The left column lists the
 * blocks of city 0 as buttons; clicking one lists its residents in the middle. Clicking a resident
 * shows marital status, looks, charm, disposition, goodness and spouse on the right. The chosen
 * block and character stay in fields between frames.
 */
using System;
using UnityEngine;
using Sandbox;

public class testSandbox : MonoBehaviour
{
    private Sandbox.World world;
    private Sandbox.CityBlock blockToShowDetail;
    private Sandbox.Character  characterToShowDetail;
    void Start()
    {
        // The long Ticks value is cast to int, so only its low 32 bits seed the generator, which
        // still differ from run to run.
        UnityEngine.Random.InitState((int)System.DateTime.Now.Ticks);
        world = new Sandbox.World();
        world.Create();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnGUI()
    {
        // Nothing is drawn until Start has created the world.
        if (world == null)
            return;

        int left = 30;
        int top = 50;
        int width = 100;
        int height = 30;
        int x = left;
        int y = top;

        //居住点
        Sandbox.City city = world.GetCityByID(0);
        GUI.skin.label.fontSize = 25;
        GUI.skin.button.fontSize = 25;

        if (city != null)
        {
            int i = 0;
            GUI.Label(new Rect(x, y, width, height), city.cityName);
            y += height;
            for (i = 0; i < city.blockList.Count; i++)
            {
                if (GUI.Button(new Rect(x, y, width, height), city.blockList[i].blockName))
                {
                    blockToShowDetail = city.blockList[i];
                }

                y += height;
            }

            if (blockToShowDetail != null)
            {
                int x2 = left + width + 10;
                int y2 = top;
                for (int j = 0; j < blockToShowDetail.residentList.Count; j++)
                {
                    int id = blockToShowDetail.residentList[j];
                    Sandbox.Character ch = world.GetCharacterByID(id);
                    // Gender 0 shows as 男 and any other value as 女, followed by bornAge with the 岁
                    // suffix.
                    string sex = ch.gender == 0 ? "男" : "女";
                    string nameGender = ch.surName + ch.name + " " + sex + " " + ch.bornAge + "岁";
                    if (GUI.Button(new Rect(x2, y2, 220, height), nameGender))
                    {
                        characterToShowDetail = ch;
                    }
                    // Resident rows are spaced 35 apart, while block rows use 30.
                    y2 += height + 5;
                }
            }

            //性格面板
            if (characterToShowDetail != null)
            {
                // The third column starts after the 100-wide block column, the 220-wide resident
                // buttons and two 10-pixel gaps: 30 + 100 + 220 + 20 = 370.
                int x2 = left + width + 220 + 20;

                int y2 = top;
                string str = null;

                str = characterToShowDetail.married ? "已婚" : "未婚";
                GUI.Label(new Rect(x2, y2, width, height), str);
                y2 += height;

                str = characterToShowDetail.GetLookingString() + " " + characterToShowDetail.GetCharmString();
                GUI.Label(new Rect(x2, y2, width + 100, height), str);
                y2 += height;

                str = characterToShowDetail.GetDispositionString() + " " + characterToShowDetail.GetGoodnessString();
                GUI.Label(new Rect(x2, y2, width + 100, height), str);

                //配偶
                if (characterToShowDetail.Spouse != null)
                {
                    y2 += height;
                    // A character with gender 0 labels the spouse 妻, any other gender 夫.
                    str = (characterToShowDetail.gender == 0 ? "妻" : "夫") + ": " + characterToShowDetail.Spouse.GetFullName();
                    GUI.Label(new Rect(x2, y2, width + 100, height), str);
                }
            }
        }
    }
}
