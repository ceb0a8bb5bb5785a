/*
 * Integer codes for a person's mood: common, cheerful, sad, angry.
 */
using UnityEngine;

public class PeoplePersonality
{
    public const int Personality_common = 0;
    public const int Personality_cheerful = 1;
    public const int Personality_sad = 2;
    public const int Personality_angry = 3;
}
