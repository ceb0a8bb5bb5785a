/*
 * Builds, for male and female characters, a catalog of body-part resources and picks random part
 * combinations from it. InitData must run first: it fills partsDBFemale and partsDBMale with ten
 * rolePartRes groups each, added in EBodyPart order, so a group's list position equals its enum
 * value. Each group holds rolePartInfo entries numbered from 1, each carrying one or two resource
 * paths and their x/y offsets. GetResInfo turns a (part, index) pair back into an entry.
 * GetRandomBodyParam and GetRandomBodyPart draw a 1-based index per part within each group's
 * count, plus three small vertical offsets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class rolePartsNew
{
    public class rolePart
    {
        public int id;  //部件id
        public int resId;   //部件子类型，如帽子1,2,3，耳环1,2,3
        public float optionScale;
    }

    /// <summary>
    /// One selectable variant of a part. In every init method here, index is 1-based and equals the
    /// entry's list position plus one. Lookups still go through GetResInfo's scan, not through the
    /// position.
    /// </summary>
    public class rolePartInfo
    {
        public int index;       //子类型的index, i.e. 帽子1, 帽子2, 帽子3
        public string resName;     //对应的资源名称
        public string resName2;    //另外一个对应的资源名称(前后衬情况需要 比如女头发)
        public int offsetX;     //相对body的x坐标偏移
        public int offsetY;     //相对body的y坐标偏移
        /// <summary>
        /// offsetX2/offsetY2 belong to resName2: the constructor takes them right after _name2 and
        /// defaults all three, so entries with a single resource carry (0, 0) here.
        /// </summary>
        public int offsetX2;     //相对body的x坐标偏移
        public int offsetY2;     //相对body的y坐标偏移

        /// <summary>
        /// The default arguments let most entries pass only an index, a path and one offset pair;
        /// female hairs 3 to 9 are the only entries that pass the second name and offset pair.
        /// </summary>
        public rolePartInfo(int _index, string _name, int _x, int _y, string _name2="", int _x2=0, int _y2=0)
        {
            index = _index;
            resName = _name;
            resName2 = _name2;
            offsetX = _x;
            offsetY = _y;
            offsetX2 = _x2;
            offsetY2 = _y2;
        }
    }

    /// <summary>
    /// One part category: id is the EBodyPart value, name is a label, and data holds the variants
    /// in insertion order. Every group built here uses optionScale 0.23.
    /// </summary>
    public class rolePartRes
    {
        public int id;
        public string name;
        public float optionScale;

        /// <summary>
        /// Created empty for each instance; an Init helper appends the variants before the group is
        /// added to a gender list.
        /// </summary>
        public List<rolePartInfo> data = new List<rolePartInfo>();

        public rolePartRes(int _id, string _name, float _scale)
        {
            id = _id;
            name = _name;
            optionScale = _scale;
        }
    }

    /// <summary>
    /// InitData fills each list with ten groups in EBodyPart order. GetResInfo and
    /// GetRandomBodyParam index these lists directly by enum value, so reordering the Add calls
    /// would send every lookup to the wrong group.
    /// </summary>
    public List<rolePartRes> partsDBFemale = new List<rolePartRes>();
    public List<rolePartRes> partsDBMale = new List<rolePartRes>();

    //角色部件类型
    public enum EBodyPart
    {
        body = 0,
        eye = 1,
        eyebow = 2,
        head = 3,
        hair = 4,
        mouth = 5,
        nose = 6,
        glass = 7,
        hat = 8,
        earing = 9
    }

    /// <summary>
    /// One chosen look: each short holds a 1-based index into the matching group's data, and the
    /// three floats hold small vertical offsets drawn at the end of GetRandomBodyParam.
    /// </summary>
    [Serializable]
    public class BodyPartParam
    {
        public short body;
        public short face;
        public short eye;      //眼睛
        public short eyeBow;      //眉毛
        public short mouth;      //嘴
        public short nose;      //鼻子
        public short hair;      //头发
        public short glass;      //眼镜
        public short hat;      //帽子
        public short earing;      //耳环

        /// <summary>
        /// As drawn by GetRandomBodyParam, each offset lies between -0.025 and 0.0245.
        /// </summary>
        public float eyeOffsetY;//眼睛偏差
        public float mouthOffsetY;//嘴偏差
        public float eyebowOffsetY;//眉毛偏差

        /// <summary>
        /// Logs the ten indices comma-separated in EBodyPart order, with face in the head slot; the
        /// three offsets are not printed.
        /// </summary>
        public void Output()
        {
            Logger.LogYellow(""+body+","+eye+","+eyeBow+","+face+","+hair+","
                                                   +mouth+","+nose+","+glass+","+hat+","+earing);
        }
    }

    /// <summary>
    /// Female data is built first, then male; the two lists are separate, so this order does not
    /// affect lookups. Calling this twice appends a second set of ten groups after the first, and
    /// position-based lookups keep returning the first set.
    /// </summary>
    public void InitData()
    {
        InitFemaleData();
        InitMaleData();
    }

    /// <summary>
    /// Creates each group, lets its helper fill the variants, then adds the group. The ten Add
    /// calls must stay in enum order because position 0..9 is the lookup key.
    /// </summary>
    void InitMaleData()
    {
        rolePartRes b1 = new rolePartRes((int)EBodyPart.body, "body", 0.23f);
        InitBodysMale(b1);
        partsDBMale.Add(b1);

        rolePartRes b2 = new rolePartRes((int)EBodyPart.eye, "eye", 0.23f);
        InitEyesMale(b2);
        partsDBMale.Add(b2);

        rolePartRes b3 = new rolePartRes((int)EBodyPart.eyebow, "eyebow", 0.23f);
        InitEyebowsMale(b3);
        partsDBMale.Add(b3);

        // The head slot is labelled face; GetRandomBodyParam stores its pick in
        // BodyPartParam.face.
        rolePartRes b4 = new rolePartRes((int)EBodyPart.head, "face", 0.23f);
        InitFacesMale(b4);
        partsDBMale.Add(b4);

        rolePartRes b5 = new rolePartRes((int)EBodyPart.hair, "hair", 0.23f);
        InitHairsMale(b5);
        partsDBMale.Add(b5);

        rolePartRes b6 = new rolePartRes((int)EBodyPart.mouth, "mouth", 0.23f);
        InitMouthesMale(b6);
        partsDBMale.Add(b6);

        rolePartRes b7 = new rolePartRes((int)EBodyPart.nose, "nose", 0.23f);
        InitNosesMale(b7);
        partsDBMale.Add(b7);

        rolePartRes b8 = new rolePartRes((int)EBodyPart.glass, "glass", 0.23f);
        InitGlassesMale(b8);
        partsDBMale.Add(b8);

        rolePartRes b9 = new rolePartRes((int)EBodyPart.hat, "hat", 0.23f);
        InitHatsMale(b9);
        partsDBMale.Add(b9);

        rolePartRes b10 = new rolePartRes((int)EBodyPart.earing, "earing", 0.23f);
        InitEaringMale(b10);
        partsDBMale.Add(b10);
    }

    /// <summary>
    /// Nine outfits that all share the offset (162, 528), so only the resource differs between
    /// them.
    /// </summary>
    void InitBodysMale(rolePartRes p)
    {
        rolePartInfo r1 = new rolePartInfo(1, "createRolePart/new/cloth_m_01", 162, 528);
        p.data.Add(r1);

        rolePartInfo r2 = new rolePartInfo(2, "createRolePart/new/cloth_m_02", 162, 528);
        p.data.Add(r2);

        rolePartInfo r3 = new rolePartInfo(3, "createRolePart/new/cloth_m_03", 162, 528);
        p.data.Add(r3);

        rolePartInfo r4 = new rolePartInfo(4, "createRolePart/new/cloth_m_04", 162, 528);
        p.data.Add(r4);

        rolePartInfo r5 = new rolePartInfo(5, "createRolePart/new/cloth_m_05", 162, 528);
        p.data.Add(r5);

        rolePartInfo r6 = new rolePartInfo(6, "createRolePart/new/cloth_m_06", 162, 528);
        p.data.Add(r6);

        rolePartInfo r7 = new rolePartInfo(7, "createRolePart/new/cloth_m_07", 162, 528);
        p.data.Add(r7);

        rolePartInfo r8 = new rolePartInfo(8, "createRolePart/new/cloth_m_08", 162, 528);
        p.data.Add(r8);

        rolePartInfo r9 = new rolePartInfo(9, "createRolePart/new/cloth_m_09", 162, 528);
        p.data.Add(r9);
    }

    void InitEyesMale(rolePartRes p)
    {
        rolePartInfo r1 = new rolePartInfo(1, "createRolePart/new/eye_m_01", 175, 389);
        p.data.Add(r1);
        
        rolePartInfo r2 = new rolePartInfo(2, "createRolePart/new/eye_m_02", 175, 389);
        p.data.Add(r2);

        rolePartInfo r3 = new rolePartInfo(3, "createRolePart/new/eye_m_03", 175, 389);
        p.data.Add(r3);

        rolePartInfo r4 = new rolePartInfo(4, "createRolePart/new/eye_m_04", 175, 389);
        p.data.Add(r4);

        rolePartInfo r5 = new rolePartInfo(5, "createRolePart/new/eye_m_05", 175, 389);
        p.data.Add(r5);

    }

    void InitEyebowsMale(rolePartRes p)
    {
        rolePartInfo r1 = new rolePartInfo(1, "createRolePart/new/eyebow_m_01", 174, 353);
        p.data.Add(r1);
        
        rolePartInfo r2 = new rolePartInfo(2, "createRolePart/new/eyebow_m_02", 174, 353);
        p.data.Add(r2);

        rolePartInfo r3 = new rolePartInfo(3, "createRolePart/new/eyebow_m_03", 174, 353);
        p.data.Add(r3);

        rolePartInfo r4 = new rolePartInfo(4, "createRolePart/new/eyebow_m_04", 174, 353);
        p.data.Add(r4);

        rolePartInfo r5 = new rolePartInfo(5, "createRolePart/new/eyebow_m_05", 174, 353);
        p.data.Add(r5);       
    }

    /// <summary>
    /// A single entry, so every random pick for the face group yields 1.
    /// </summary>
    void InitFacesMale(rolePartRes p)
    {
        rolePartInfo r1 = new rolePartInfo(1, "createRolePart/new/face_m_01", 99, 182);
        p.data.Add(r1);       
    }

    void InitHairsMale(rolePartRes p)
    {
        rolePartInfo r1 = new rolePartInfo(1, "createRolePart/new/hair_m_01", 82, 87);
        p.data.Add(r1);
        
        rolePartInfo r2 = new rolePartInfo(2, "createRolePart/new/hair_m_02", 82, 87);
        p.data.Add(r2);

        rolePartInfo r3 = new rolePartInfo(3, "createRolePart/new/hair_m_03", 82, 87);
        p.data.Add(r3);

        rolePartInfo r4 = new rolePartInfo(4, "createRolePart/new/hair_m_04", 82, 87);
        p.data.Add(r4);

        rolePartInfo r5 = new rolePartInfo(5, "createRolePart/new/hair_m_05", 82, 87);
        p.data.Add(r5);
    }

    void InitMouthesMale(rolePartRes p)
    {
        rolePartInfo r1 = new rolePartInfo(1, "createRolePart/new/mouth_m_01", 267, 519);
        p.data.Add(r1);
        
        rolePartInfo r2 = new rolePartInfo(2, "createRolePart/new/mouth_m_02", 267, 519);
        p.data.Add(r2);

        rolePartInfo r3 = new rolePartInfo(3, "createRolePart/new/mouth_m_03", 267, 519);
        p.data.Add(r3);

        rolePartInfo r4 = new rolePartInfo(4, "createRolePart/new/mouth_m_04", 267, 519);
        p.data.Add(r4);

        rolePartInfo r5 = new rolePartInfo(5, "createRolePart/new/mouth_m_05", 267, 519);
        p.data.Add(r5);

    }

    /// <summary>
    /// Only one entry, with an empty resource name but a non-zero offset; random picks for the nose
    /// are always 1.
    /// </summary>
    void InitNosesMale(rolePartRes p)
    {
        rolePartInfo r1 = new rolePartInfo(1, "", 32, 94);
        p.data.Add(r1);
        
    }

    /// <summary>
    /// Entry 1 has an empty resource name and a zero offset, and it is the value GetRandomBodyParam
    /// forces in most draws. The named glasses start at index 2, so indices run one ahead of the
    /// file numbers (index 2 is glass_m_01).
    /// </summary>
    void InitGlassesMale(rolePartRes p)
    {
        rolePartInfo r0 = new rolePartInfo(1, "", 0, 0);
        p.data.Add(r0);

        rolePartInfo r1 = new rolePartInfo(2, "createRolePart/new/glass_m_01", 160, 414);
        p.data.Add(r1);

        rolePartInfo r2 = new rolePartInfo(3, "createRolePart/new/glass_m_02", 160, 414);
        p.data.Add(r2);
    }

    void InitHatsMale(rolePartRes p)
    {
        rolePartInfo r0 = new rolePartInfo(1, "", 0, 0);
        p.data.Add(r0);

        rolePartInfo r1 = new rolePartInfo(2, "createRolePart/new/hat_m_01", 44, 25);
        p.data.Add(r1);

        rolePartInfo r2 = new rolePartInfo(3, "createRolePart/new/hat_m_02", 44, 25);
        p.data.Add(r2);
    }

    /// <summary>
    /// A single entry, which matches GetRandomBodyParam setting the male earring to 1 without a
    /// draw.
    /// </summary>
    void InitEaringMale(rolePartRes p)
    {
        rolePartInfo r0 = new rolePartInfo(1, "", 0, 0);
        p.data.Add(r0);
    }

    //-------female-----------
    void InitFemaleData()
    {
        rolePartRes b1 = new rolePartRes((int)EBodyPart.body, "body", 0.23f);
        InitBodysFemale(b1);
        partsDBFemale.Add(b1);

        rolePartRes b2 = new rolePartRes((int)EBodyPart.eye, "eye", 0.23f);
        InitEyesFemale(b2);
        partsDBFemale.Add(b2);

        rolePartRes b3 = new rolePartRes((int)EBodyPart.eyebow, "eyebow", 0.23f);
        InitEyebowsFemale(b3);
        partsDBFemale.Add(b3);

        rolePartRes b4 = new rolePartRes((int)EBodyPart.head, "face", 0.23f);
        InitFacesFemale(b4);
        partsDBFemale.Add(b4);

        rolePartRes b5 = new rolePartRes((int)EBodyPart.hair, "hair", 0.23f);
        InitHairsFemale(b5);
        partsDBFemale.Add(b5);

        rolePartRes b6 = new rolePartRes((int)EBodyPart.mouth, "mouth", 0.23f);
        InitMouthesFemale(b6);
        partsDBFemale.Add(b6);

        rolePartRes b7 = new rolePartRes((int)EBodyPart.nose, "nose", 0.23f);
        InitNosesFemale(b7);
        partsDBFemale.Add(b7);

        rolePartRes b8 = new rolePartRes((int)EBodyPart.glass, "glass", 0.23f);
        InitGlassesFemale(b8);
        partsDBFemale.Add(b8);

        rolePartRes b9 = new rolePartRes((int)EBodyPart.hat, "hat", 0.23f);
        InitHatsFemale(b9);
        partsDBFemale.Add(b9);

        rolePartRes b10 = new rolePartRes((int)EBodyPart.earing, "earing", 0.23f);
        InitEaringFemale(b10);
        partsDBFemale.Add(b10);
    }

    /// <summary>
    /// Fifteen outfits at offset (127, 560), against nine male ones at (162, 528), so female body
    /// draws range over 1..15.
    /// </summary>
    void InitBodysFemale(rolePartRes p)
    {
        rolePartInfo r1 = new rolePartInfo(1, "createRolePart/new/cloth_f_01", 127, 560);
        p.data.Add(r1);

        rolePartInfo r2 = new rolePartInfo(2, "createRolePart/new/cloth_f_02", 127, 560);
        p.data.Add(r2);

        rolePartInfo r3 = new rolePartInfo(3, "createRolePart/new/cloth_f_03", 127, 560);
        p.data.Add(r3);

        rolePartInfo r4 = new rolePartInfo(4, "createRolePart/new/cloth_f_04", 127, 560);
        p.data.Add(r4);

        rolePartInfo r5 = new rolePartInfo(5, "createRolePart/new/cloth_f_05", 127, 560);
        p.data.Add(r5);

        rolePartInfo r6 = new rolePartInfo(6, "createRolePart/new/cloth_f_06", 127, 560);
        p.data.Add(r6);

        rolePartInfo r7 = new rolePartInfo(7, "createRolePart/new/cloth_f_07", 127, 560);
        p.data.Add(r7);

        rolePartInfo r8 = new rolePartInfo(8, "createRolePart/new/cloth_f_08", 127, 560);
        p.data.Add(r8);

        rolePartInfo r9 = new rolePartInfo(9, "createRolePart/new/cloth_f_09", 127, 560);
        p.data.Add(r9);

        rolePartInfo r10 = new rolePartInfo(10, "createRolePart/new/cloth_f_10", 127, 560);
        p.data.Add(r10);

        rolePartInfo r11 = new rolePartInfo(11, "createRolePart/new/cloth_f_11", 127, 560);
        p.data.Add(r11);

        rolePartInfo r12 = new rolePartInfo(12, "createRolePart/new/cloth_f_12", 127, 560);
        p.data.Add(r12);

        rolePartInfo r13 = new rolePartInfo(13, "createRolePart/new/cloth_f_13", 127, 560);
        p.data.Add(r13);

        rolePartInfo r14 = new rolePartInfo(14, "createRolePart/new/cloth_f_14", 127, 560);
        p.data.Add(r14);

        rolePartInfo r15 = new rolePartInfo(15, "createRolePart/new/cloth_f_15", 127, 560);
        p.data.Add(r15);
    }

    void InitEyesFemale(rolePartRes p)
    {
        rolePartInfo r1 = new rolePartInfo(1, "createRolePart/new/eye_f_01", 195, 407);
        p.data.Add(r1);
        
        rolePartInfo r2 = new rolePartInfo(2, "createRolePart/new/eye_f_02", 195, 407);
        p.data.Add(r2);

        rolePartInfo r3 = new rolePartInfo(3, "createRolePart/new/eye_f_03", 195, 407);
        p.data.Add(r3);

        rolePartInfo r4 = new rolePartInfo(4, "createRolePart/new/eye_f_04", 195, 407);
        p.data.Add(r4);

        rolePartInfo r5 = new rolePartInfo(5, "createRolePart/new/eye_f_05", 195, 407);
        p.data.Add(r5);

        rolePartInfo r6 = new rolePartInfo(6, "createRolePart/new/eye_f_06", 195, 407);
        p.data.Add(r6);

        rolePartInfo r7 = new rolePartInfo(7, "createRolePart/new/eye_f_07", 195, 407);
        p.data.Add(r7);

    }

    void InitEyebowsFemale(rolePartRes p)
    {
        rolePartInfo r1 = new rolePartInfo(1, "createRolePart/new/eyebow_f_01", 192, 342);
        p.data.Add(r1);
        
        rolePartInfo r2 = new rolePartInfo(2, "createRolePart/new/eyebow_f_02", 192, 342);
        p.data.Add(r2);

        rolePartInfo r3 = new rolePartInfo(3, "createRolePart/new/eyebow_f_03", 192, 342);
        p.data.Add(r3);

        rolePartInfo r4 = new rolePartInfo(4, "createRolePart/new/eyebow_f_04", 192, 342);
        p.data.Add(r4);

        rolePartInfo r5 = new rolePartInfo(5, "createRolePart/new/eyebow_f_05", 192, 342);
        p.data.Add(r5);       
    }

    void InitFacesFemale(rolePartRes p)
    {
        rolePartInfo r1 = new rolePartInfo(1, "createRolePart/new/face_f_01", 170, 196);
        p.data.Add(r1);       
    }

    /// <summary>
    /// Entries 1 and 2 have one resource. Entries 3 to 9 add a hairRear resource placed at (55,
    /// 108) as the second name and offset pair.
    /// </summary>
    void InitHairsFemale(rolePartRes p)
    {
        rolePartInfo r1 = new rolePartInfo(1, "createRolePart/new/hair_f_01", 30, 133);
        p.data.Add(r1);
        
        rolePartInfo r2 = new rolePartInfo(2, "createRolePart/new/hair_f_02", 30, 133);
        p.data.Add(r2);

        rolePartInfo r3 = new rolePartInfo(3, "createRolePart/new/hair_f_03", 30, 133, "createRolePart/new/hairRear_f_03", 55, 108);
        p.data.Add(r3);

        rolePartInfo r4 = new rolePartInfo(4, "createRolePart/new/hair_f_04", 30, 133, "createRolePart/new/hairRear_f_04", 55, 108);
        p.data.Add(r4);

        rolePartInfo r5 = new rolePartInfo(5, "createRolePart/new/hair_f_05", 30, 133, "createRolePart/new/hairRear_f_05", 55, 108);
        p.data.Add(r5);

        rolePartInfo r6 = new rolePartInfo(6, "createRolePart/new/hair_f_06", 30, 133, "createRolePart/new/hairRear_f_06", 55, 108);
        p.data.Add(r6);

        rolePartInfo r7 = new rolePartInfo(7, "createRolePart/new/hair_f_07", 30, 133, "createRolePart/new/hairRear_f_07", 55, 108);
        p.data.Add(r7);

        rolePartInfo r8 = new rolePartInfo(8, "createRolePart/new/hair_f_08", 30, 133, "createRolePart/new/hairRear_f_08", 55, 108);
        p.data.Add(r8);

        rolePartInfo r9 = new rolePartInfo(9, "createRolePart/new/hair_f_09", 30, 133, "createRolePart/new/hairRear_f_09", 55, 108);
        p.data.Add(r9);
    }

    void InitMouthesFemale(rolePartRes p)
    {
        rolePartInfo r1 = new rolePartInfo(1, "createRolePart/new/mouth_f_01", 281, 514);
        p.data.Add(r1);
        
        rolePartInfo r2 = new rolePartInfo(2, "createRolePart/new/mouth_f_02", 281, 514);
        p.data.Add(r2);

        rolePartInfo r3 = new rolePartInfo(3, "createRolePart/new/mouth_f_03", 281, 514);
        p.data.Add(r3);

        rolePartInfo r4 = new rolePartInfo(4, "createRolePart/new/mouth_f_04", 281, 514);
        p.data.Add(r4);

        rolePartInfo r5 = new rolePartInfo(5, "createRolePart/new/mouth_f_05", 281, 514);
        p.data.Add(r5);

    }

    void InitNosesFemale(rolePartRes p)
    {
        rolePartInfo r1 = new rolePartInfo(1, "", 32, 94);
        p.data.Add(r1);
        
    }

    /// <summary>
    /// Two entries: index 1 with an empty name and index 2 for glass_f_01, so a random draw picks 1
    /// or 2.
    /// </summary>
    void InitGlassesFemale(rolePartRes p)
    {
        rolePartInfo r0 = new rolePartInfo(1, "", 0, 0);
        p.data.Add(r0);

        rolePartInfo r1 = new rolePartInfo(2, "createRolePart/new/glass_f_01", 170, 409);
        p.data.Add(r1);

    }

    /// <summary>
    /// Nine entries; from index 2 upward the file number is one less than the index, so index 9
    /// holds hat_f_08.
    /// </summary>
    void InitHatsFemale(rolePartRes p)
    {
        rolePartInfo r0 = new rolePartInfo(1, "", 0, 0);
        p.data.Add(r0);

        rolePartInfo r1 = new rolePartInfo(2, "createRolePart/new/hat_f_01", 68, 45);
        p.data.Add(r1);

        rolePartInfo r2 = new rolePartInfo(3, "createRolePart/new/hat_f_02", 68, 45);
        p.data.Add(r2);

        rolePartInfo r3 = new rolePartInfo(4, "createRolePart/new/hat_f_03", 68, 45);
        p.data.Add(r3);

        rolePartInfo r4 = new rolePartInfo(5, "createRolePart/new/hat_f_04", 68, 45);
        p.data.Add(r4);

        rolePartInfo r5 = new rolePartInfo(6, "createRolePart/new/hat_f_05", 68, 45);
        p.data.Add(r5);

        rolePartInfo r6 = new rolePartInfo(7, "createRolePart/new/hat_f_06", 68, 45);
        p.data.Add(r6);

        rolePartInfo r7 = new rolePartInfo(8, "createRolePart/new/hat_f_07", 68, 45);
        p.data.Add(r7);

        rolePartInfo r8 = new rolePartInfo(9, "createRolePart/new/hat_f_08", 68, 45);
        p.data.Add(r8);
    }

    /// <summary>
    /// Unlike the male list, this one has six entries, and GetRandomBodyParam does draw female
    /// earrings from it.
    /// </summary>
    void InitEaringFemale(rolePartRes p)
    {
        rolePartInfo r0 = new rolePartInfo(1, "", 0, 0);
        p.data.Add(r0);

        rolePartInfo r1 = new rolePartInfo(2, "createRolePart/new/earStuds_f_01", 162, 479);
        p.data.Add(r1);

        rolePartInfo r2 = new rolePartInfo(3, "createRolePart/new/earStuds_f_02", 162, 479);
        p.data.Add(r2);

        rolePartInfo r3 = new rolePartInfo(4, "createRolePart/new/earStuds_f_03", 162, 479);
        p.data.Add(r3);

        rolePartInfo r4 = new rolePartInfo(5, "createRolePart/new/earStuds_f_04", 162, 479);
        p.data.Add(r4);

        rolePartInfo r5 = new rolePartInfo(6, "createRolePart/new/earStuds_f_05", 162, 479);
        p.data.Add(r5);
    }
    /// <summary>
    /// partID selects a group by list position, so it must be an EBodyPart value 0..9 after
    /// InitData, or the list indexer throws. The variant is then found by a linear scan for a
    /// matching index, not by position. The first match wins, and null comes back when no entry has
    /// that index, for example index 0 or index 4 for male glasses.
    /// </summary>
    public rolePartInfo GetResInfo(int partID, int index, bool bMale=true)
    {
        rolePartInfo ret = null;
        List<rolePartInfo> ls;
        // bMale defaults to true, so callers that omit it read the male catalog.
        if (bMale)
            ls = partsDBMale[partID].data;
        else
            ls = partsDBFemale[partID].data;
        foreach(var info in ls)
        {
            if (info.index == index)
            {
                ret = info;
                break;
            }
        }

        return ret;
    }

    /// <summary>
    /// Flattens a fresh random BodyPartParam into ten ints in EBodyPart order, so ls[i] can be
    /// passed with partID i to GetResInfo; the three offsets are dropped.
    /// </summary>
    public List<int> GetRandomBodyPart(bool bMale)
    {
        BodyPartParam param;
        GetRandomBodyParam(out param, bMale);
        List<int> ls = new List<int> { param.body, param.eye, param.eyeBow, param.face, param.hair,
                                            param.mouth, param.nose, param.glass, param.hat, param.earing
                                          };

        return ls;            
    }

    /// <summary>
    /// Requires InitData first. Each core draw uses Random.Range(1, Count + 1), which with the
    /// exclusive bound yields 1..Count; for male bodies Count is 9, giving 1..9.
    /// </summary>
    public void GetRandomBodyParam(out BodyPartParam param, bool bMale)
    {
        BodyPartParam bodyPartParam = new BodyPartParam();

        if (bMale)
        {
            bodyPartParam.body = (short)Random.Range(1, partsDBMale[(int)EBodyPart.body].data.Count+1);
            bodyPartParam.eye = (short)Random.Range(1, partsDBMale[(int)EBodyPart.eye].data.Count+1);
            bodyPartParam.eyeBow = (short)Random.Range(1, partsDBMale[(int)EBodyPart.eyebow].data.Count+1);
            bodyPartParam.face = (short)Random.Range(1, partsDBMale[(int)EBodyPart.head].data.Count+1);

            bodyPartParam.hair = (short)Random.Range(1, partsDBMale[(int)EBodyPart.hair].data.Count+1);
            bodyPartParam.mouth = (short)Random.Range(1, partsDBMale[(int)EBodyPart.mouth].data.Count+1);
            bodyPartParam.nose = (short)Random.Range(1, partsDBMale[(int)EBodyPart.nose].data.Count+1);
            // rd is 1..9, and the test passes for 1, 2, 8 or 9. So 4 draws in 9 pick any glasses
            // index and the other 5 force index 1. A passing draw can still land on 1, so male
            // glasses come out as 1 with odds 5/9 + 4/9 × 1/3 = 19/27.
            var rd = Random.Range(1, 10);
            if (rd > 7 || rd < 3)
            {
                bodyPartParam.glass = (short)Random.Range(1, partsDBMale[(int)EBodyPart.glass].data.Count+1);
            }
            else
            {
                bodyPartParam.glass = 1; //强制使用
            }

            // A fresh rd is drawn, so the hat choice is independent of the glasses choice, with
            // the same 4-in-9 split.
            rd = Random.Range(1, 10);
            if (rd > 7 || rd < 3)
            {
                bodyPartParam.hat = (short)Random.Range(1, partsDBMale[(int)EBodyPart.hat].data.Count+1);
            }
            else
            {
                bodyPartParam.hat = 1;  //强制使用
            }

            // Male earrings are never drawn; the male list has only the index 1 entry anyway.
            bodyPartParam.earing = 1; //强制使用
        }
        else
        {
            // The female draws differ only by the group counts, for example body 1..15 and hair
            // 1..9.
            bodyPartParam.body = (short)Random.Range(1, partsDBFemale[(int)EBodyPart.body].data.Count+1);
            bodyPartParam.eye = (short)Random.Range(1, partsDBFemale[(int)EBodyPart.eye].data.Count+1);
            bodyPartParam.eyeBow = (short)Random.Range(1, partsDBFemale[(int)EBodyPart.eyebow].data.Count+1);
            bodyPartParam.face = (short)Random.Range(1, partsDBFemale[(int)EBodyPart.head].data.Count+1);
            bodyPartParam.hair = (short)Random.Range(1, partsDBFemale[(int)EBodyPart.hair].data.Count+1);
            bodyPartParam.mouth = (short)Random.Range(1, partsDBFemale[(int)EBodyPart.mouth].data.Count+1);
            bodyPartParam.nose = (short)Random.Range(1, partsDBFemale[(int)EBodyPart.nose].data.Count+1);

            var rd = Random.Range(1, 10);
            if (rd > 7 || rd < 3)
            {
                bodyPartParam.glass = (short)Random.Range(1, partsDBFemale[(int)EBodyPart.glass].data.Count+1);
            }
            else
            {
                bodyPartParam.glass = 1;    //强制使用
            }

            rd = Random.Range(1, 10);
            if (rd > 7 || rd < 3)
            {
                bodyPartParam.hat = (short)Random.Range(1, partsDBFemale[(int)EBodyPart.hat].data.Count+1);
            }
            else
            {
                bodyPartParam.hat = 1;  //强制使用
            }

            // Unlike the male branch, earrings get the same 4-in-9 draw, here over six entries.
            rd = Random.Range(1, 10);
            if (rd > 7 || rd < 3)
            {
                bodyPartParam.earing = (short)Random.Range(1, partsDBFemale[(int)EBodyPart.earing].data.Count+1);
            }
            else
            {
                bodyPartParam.earing = 1;   //强制使用
            }
        }

        // Random.Range(0, 100) yields 0..99, so v runs from -0.50 to 0.49 before scaling and from
        // -0.025 to 0.0245 after it. For example, a draw of 80 gives 30, then 0.30, then 0.015.
        // The clamp then keeps v within ±0.05.
        float v = (Random.Range(0, 100)-50) * 0.01f;
        v *= 0.05f;
        if (v < -0.05f)
            v = -0.05f;
        else if (v > 0.05f)
            v = 0.05f;
        bodyPartParam.eyebowOffsetY = v;

        // The same steps, drawn independently, give the eye offset.
        v = (Random.Range(0, 100) - 50) * 0.01f;
        v *= 0.05f;
        if (v < -0.05f)
            v = -0.05f;
        else if (v > 0.05f)
            v = 0.05f;
        bodyPartParam.eyeOffsetY = v;

        // A third independent draw gives the mouth offset.
        v = (Random.Range(0, 100) - 50) * 0.01f;
        v *= 0.05f;
        if (v < -0.05f)
            v = -0.05f;
        else if (v > 0.05f)
            v = 0.05f;
        bodyPartParam.mouthOffsetY = v;

        // param is assigned only once the object is complete, and every branch reaches this line,
        // which satisfies the out rule.
        param = bodyPartParam;
    }
}
