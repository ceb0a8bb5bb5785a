/*
 * Wraps a 2D character GameObject for the rest of the game. The static factories load a prefab
 * from Resources and instantiate it; one of them also applies body parts and gender to the new
 * object's roleImageNew. On an instance, Awake caches the CharAnim2D and roleImageNew components
 * from the same GameObject, and the face, animation and feedback calls are forwarded to them.
 * CharAnim2D is optional, but SetFace calls roleImageNew without a check. The cloth-index helpers
 * pack gender, age type and cloth type into one integer.
 */
using UnityEngine;

public class Char2D : MonoBehaviour
{
	/// <summary>
	/// Age codes 1 to 3; they fill the hundreds digit of the cloth index.
	/// </summary>
	public class CharacterAgeType
	{
		public const int teenager = 1;
		public const int young = 2;
		public const int elder = 3;
	}

	/// <summary>
	/// Gender codes; they fill the thousands digit of the cloth index.
	/// </summary>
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

	/// <summary>
	/// Read only once, in Awake, and passed to roleImageNew.SetSortingOrder, so this class does not
	/// apply a change made after Awake.
	/// </summary>
	public int roleImgBaseSortingOrder; // 角色roleImage身体层级起始值

	// private:
	private CharAnim2D anim;
	private roleImageNew roleImg;

	// Use this for initialization 
	void Awake()
	{
		anim = gameObject.GetComponent<CharAnim2D> ();
		// Assumes a roleImageNew on the same GameObject, and applies the sorting order as soon as
		// it is found.
		if (roleImg == null)
		{
			roleImg = gameObject.GetComponent<roleImageNew>();
			roleImg.SetSortingOrder(roleImgBaseSortingOrder);
		}
	}

	public static int GetClothMainIndex(int gender, int ageType, int clothType)
	{
		// Example: gender 2, age type 3 and cloth 5 give 90000 + 2000 + 300 + 5 = 92305. Cloth
		// types from 1 to 99 keep the value inside the Min/Max range below.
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

	public static GameObject CreateCharacter(Vector3 pos,PeopleConfig config)
	{
		GameObject obj = null;
		// The path is relative to a Resources folder; a missing prefab is logged and null is
		// returned.
		string prefabName = "Prefab/Character2D/" + config.modelName;

		GameObject characterPrefab = Resources.Load(prefabName) as GameObject;
		if (characterPrefab == null)
		{
			Logger.LogError("cannot load prefab " + prefabName);
			return obj;
		}
		
		// Instantiated at pos, keeping the prefab's own rotation.
		obj = (GameObject)Instantiate(characterPrefab, pos, characterPrefab.transform.rotation);
		return obj;
	}
	public static GameObject CreateCharacterWithBodyParam(Vector3 pos, PeopleConfig config)
	{
		GameObject obj = null;
		// Always the same prefab, whatever config.modelName holds; the look comes from
		// config.bodyParam instead.
		string prefabName = "Prefab/Character2D/" + "randomRole2D";

		GameObject characterPrefab = Resources.Load(prefabName) as GameObject;
		if (characterPrefab == null)
		{
			Logger.LogError("cannot load prefab " + prefabName);
			return obj;
		}

		obj = (GameObject)Instantiate(characterPrefab, pos, characterPrefab.transform.rotation);

		obj.GetComponent<roleImageNew>().SetBodyParts(config.bodyParam, config.gender);

		return obj;
	}

	public void SetFace(int expression)
	{
		// Expressions reach CharAnim2D only when Awake found one, but they always reach
		// roleImageNew.
		if (anim != null)
		{
			anim.PlayExpression (expression);
		}
		SetRoleImageFace (expression);
	}

	void SetRoleImageFace(int expression)
	{
		roleImg.SetEmotion(expression);
	}

	public void PlayAnimation(CharAnim2D.AnimType anim)
	{
		if (this.anim != null)
		{
			this.anim.PlayAnimation (anim);
		}
	}

	public void PlayFeedbackAnim(int feedback)
	{
        if (anim != null)
        {
            anim.PlayFeedbackAnim(feedback);
        }
	}

	static string ConvertIntToString (int number)
	{
		string result = "";
		// Pads single digits to two characters, e.g. 7 becomes "07" and 12 stays "12".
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
    public CharAnim2D Anim
    {
        get { return anim; }
    }

    /// <summary>
    /// 获取背景部分的gameobject
    /// </summary>
    /// <returns></returns>
    public GameObject GetBodyPart()
    {
        // Null when Awake found no roleImageNew.
        if (roleImg != null)
        {
            return roleImg.bodyLayer.gameObject;
        }
        return null;
    }
    public void OnLeave()
    {
        if (roleImg != null)
        {
            roleImg.OnLeave();
        }
    }
}
