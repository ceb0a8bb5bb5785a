using UnityEngine;

/// <summary>
/// The view of a conversation (NPCDialogFrame, prefab ScenarioFrame): the speaker's name and the
/// line. A click anywhere on it ("Container/collider", which the guide also points at) asks for the
/// next line.
/// </summary>
public class NPCDialogWrapper : MonoBehaviour
{
	public GameObject nameGroup;
	public UILabel lb_name;
	public UILabel lb_text;

	/// <summary>
	/// An empty name hides the name plate.
	/// </summary>
	void ShowLine(string speakerName, string text)
	{
		nameGroup.SetActive(!string.IsNullOrEmpty(speakerName));
		lb_name.text = speakerName;
		lb_text.text = text;
	}
}
