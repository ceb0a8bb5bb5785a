/*
 * Drives a character built from "body" and "hair" child objects. Awake finds those children by
 * name and caches their CharacterAnimation components, plus the FaceExpressionMgr on the body.
 * SetFace and PlayAnimation then call these without null checks, so both children and their
 * components must exist. The cloth-index helpers and constant tables have the same values as those
 * in Char2D.
 */
using UnityEngine;

public class Character : MonoBehaviour 
{
	public class CharacterAgeType
	{
		public const int teenager = 1;
		public const int young = 2;
		public const int elder = 3;
	}

	public class GenderType
	{
		public const int male = 1;
		public const int female = 2;
	}

	public class FaceTexture
	{
		public const int normal = 1;
		public const int satisfied = 2;
		public const int bored = 3;
		public const int angry = 4;
		public const int sad = 5;
	}

	public class BodyMaterialIndex
	{
		public const int Body = 0;
		public const int Face = 1;
		public const int Cloth = 2;
		public const int Eye = 3;
		public const int Mouth = 4;
	}

	public const int maxHairType = 2;
	public const int maxClothType = 2;
	public int gender = GenderType.male;
	public int ageType = CharacterAgeType.young;
	public string asset_prefix = "";

    // states
	public int currentFace;

	public int hairID = 0;
	public int clothID = 0;

	public SkinnedMeshRenderer bodyRenderer;
	public SkinnedMeshRenderer hairRender;

    // private:
    private CharacterAnimation bodyAnim;
	private CharacterAnimation hairAnim;
	private FaceExpressionMgr faceAnim;

	// Use this for initialization 
	void Awake () 
	{
		// Transform.Find matches direct children by exact name; a missing child leaves the related
		// fields null.
		Transform bodyTr = gameObject.transform.Find ("body");
		if (bodyTr != null) 
		{
			bodyAnim = bodyTr.gameObject.GetComponent<CharacterAnimation>();
			faceAnim = bodyTr.gameObject.GetComponent<FaceExpressionMgr>();
		}

		Transform hairTr = gameObject.transform.Find ("hair");
		if (hairTr != null) 
		{
			hairAnim = hairTr.gameObject.GetComponent<CharacterAnimation>();
		}
	}

	public static int GetClothMainIndex(int gender, int ageType, int clothType)
	{
		// Example: male 1, young 2 and cloth 1 give 90000 + 1000 + 200 + 1 = 91201.
		return 90000 + gender * 1000 + ageType * 100 + clothType;
	}

	public static int GetClothMainIndexMin(int gender, int ageType)
	{
		return 90000 + gender * 1000 + ageType * 100 + 1;
	}
	public static int GetClothMainIndexMax(int gender, int ageType)
	{
		return 90000 + gender * 1000 + ageType * 100 + 99;
	}
		
	public void SetFace(int expression)
	{
		faceAnim.PlayExpression (expression);
	}

	public void PlayAnimation(CharacterAnimation.AnimType anim)
	{
		// Body and hair get the same request so that their Animators stay in step.
		bodyAnim.PlayAnimation (anim);
		hairAnim.PlayAnimation (anim);
	}

    static string ConvertIntToString (int number)
	{
		string result = "";
		// e.g. 3 becomes "03", while 10 stays "10".
		if (number < 10) 
		{
			result = "0" + number.ToString();
		} 
		else 
		{
			result = number.ToString();
		}
		return result;
	}
}
