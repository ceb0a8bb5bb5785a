/*
 * On Start, fills the assigned group from the shared frame's datas and caption.
 */
using UnityEngine;

public class CommonStaticsWrapper : MonoBehaviour {

    public CommonStaticsGroup statics;

    void Start () {
        statics.Init(CommonStaticsFrame.instance.datas,CommonStaticsFrame.instance.caption);
	}

}
