/*
 * Serializable character record of ID, age, gender and body part parameters.
 */
using System;

[Serializable]
public class PBViewCharacter
{
    public int id;
    public int age;
    public int gender;
    public rolePartsNew.BodyPartParam bodyParam;

    public PBViewCharacter()
    { }
}
