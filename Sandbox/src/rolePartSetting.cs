/*
 * Builds two in-memory catalogues of character-creation parts, one per sex, and answers lookups
 * and random picks against them. InitData fills partsDBFemale and partsDBMale with one rolePartRes
 * per part type. The types are added in the fixed order body, eye, eyebow, face, hair, mouth,
 * nose, glass, so each part type's list position matches its EBodyPart value and its id. Each
 * rolePartRes holds rolePartInfo entries, each carrying a 1-based index, a resource path under
 * createRolePart/, an integer offset pair and, for some hair, a second path and offset. GetResInfo
 * and GetRandomBodyParam index the lists by position, so InitData must run first; until then both
 * lists are empty and any lookup throws.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// Nothing here is static, so each instance holds its own pair of catalogues and needs its own
/// InitData call before use.
/// </summary>
public class rolePartSetting  {

    /// <summary>
    /// The values 0..7 follow the order in which InitFemaleData and InitMaleData append part types,
    /// which is also the partID that GetResInfo expects. The glass member is spelled EBpdy_glass.
    /// </summary>
    public enum EBodyPart
    {
        EBody_body = 0,
        EBody_eye = 1,
        EBody_eyebow = 2,
        EBody_face = 3,
        EBody_hair = 4,
        EBody_mouth = 5,
        EBody_nose = 6,
        EBpdy_glass = 7
    }

    /// <summary>
    /// After InitData this is indexed by part type position 0..7; before it, the list is empty. The
    /// list is public and mutable, so outside code that inserts or reorders entries shifts which
    /// slot GetResInfo and GetRandomBodyParam treat as which part.
    /// </summary>
    public List<rolePartRes> partsDBFemale = new List<rolePartRes>();
    public List<rolePartRes> partsDBMale = new List<rolePartRes>();

    public class rolePart
    {
        public int id;
        public int resId;
        public float optionScale;
    }

    /// <summary>
    /// One selectable variant of a part. index is the key GetResInfo matches on, resName and
    /// offsetX/offsetY describe the main image, and resName2 with offsetX2/offsetY2 describe an
    /// optional second image.
    /// </summary>
    public class rolePartInfo
    {
        /// <summary>
        /// The last three parameters are optional, so a four-argument call leaves resName2 as an
        /// empty string and the second offset at 0,0. An empty resName2 is therefore the only mark
        /// in the data of an entry without a second image.
        /// </summary>
        public rolePartInfo(int _index,string _name,int _x,int _y,string _name2 = "",int _x2 = 0,int _y2 = 0)
        {
            index = _index;
            resName = _name;
            offsetX = _x;
            offsetY = _y;
            resName2 = _name2;
            offsetX2 = _x2;
            offsetY2 = _y2;
        }
        /// <summary>
        /// The index is not taken from the number in the resource name. Female body index 9 points
        /// at body_f_10, and male hair index 24 points at hair_m_26.
        /// </summary>
        public int index;
        public string resName;
        public string resName2;
        public int offsetX;
        public int offsetY;
        public int offsetX2;
        public int offsetY2;
 
    }

    /// <summary>
    /// One part type. id and name label it, optionScale is stored as given (0.23 for every part
    /// built here), and data lists the type's variants in index order.
    /// </summary>
    public class rolePartRes
    {
        public int id;
        public string name;
        public float optionScale;
        /// <summary>
        /// Starts empty. The Init helpers append to it, and GetRandomBodyParam reads its Count as
        /// the highest index it may pick.
        /// </summary>
        public List<rolePartInfo> data = new List<rolePartInfo>();

        public rolePartRes(int _id,string _name,float _scale)
        {
            id = _id;
            name = _name;
            optionScale = _scale;
        }
    }

    /// <summary>
    /// One chosen look, where each int field is a 1-based rolePartInfo.index for the matching part
    /// type that can be passed to GetResInfo.
    /// </summary>
    public class BodyPartParam
    {
        /// <summary>
        /// All the int fields default to 0, which matches no entry's index, so passing an unfilled
        /// field to GetResInfo returns null.
        /// </summary>
        public int body;
        public int face;
        public int eye;
        public int eyeBow;
        public int mouth;
        public int nose;
        public int hair;
        public int glass;

        /// <summary>
        /// GetRandomBodyParam fills these three floats with values from -0.025 to 0.0245; otherwise
        /// they stay at 0.
        /// </summary>
        public float eyeOffsetY;
        public float mouthOffsetY;
        public float eyebowOffsetY;
    }

    

        /// <summary>
        /// Fills the female catalogue, then the male one. Each call appends a fresh set of eight
        /// part types, so a second call leaves sixteen entries per list, and position lookups then
        /// still reach only the first eight.
        /// </summary>
        public void InitData()
    {
        InitFemaleData();
        InitMaleData();
    }
    /// <summary>
    /// Each block creates a part type, fills its variants, then appends it. Append order alone
    /// decides the partID, so moving a block changes which slot GetResInfo and GetRandomBodyParam
    /// read as body, eye and so on.
    /// </summary>
    private void InitFemaleData()
    {
        // The id passed here equals the slot this object lands in, but every lookup in this class
        // uses the slot and never reads id.
        rolePartRes body = new rolePartRes(0, "body", 0.23f);
        InitBodysFemale(body);
        partsDBFemale.Add(body);

        rolePartRes eye = new rolePartRes(1, "eye", 0.23f);
        InitEyesFemale(eye);
        partsDBFemale.Add(eye);

        rolePartRes eyebow = new rolePartRes(2, "eyebow", 0.23f);
        InitEyebowsFemale(eyebow);
        partsDBFemale.Add(eyebow);

        rolePartRes face = new rolePartRes(3, "face", 0.23f);
        InitFacesFemale(face);
        partsDBFemale.Add(face);


        rolePartRes hair = new rolePartRes(4, "hair", 0.23f);
        InitHairsFemale(hair);
        partsDBFemale.Add(hair);

        rolePartRes mouth = new rolePartRes(5, "mouth", 0.23f);
        InitMouthesFemale(mouth);
        partsDBFemale.Add(mouth);


        rolePartRes nose = new rolePartRes(6, "nose", 0.23f);
        InitNosesFemale(nose);
        partsDBFemale.Add(nose);

        // Glass is appended last, at slot 7, and GetRandomBodyParam handles that slot differently
        // from the others.
        rolePartRes glass = new rolePartRes(7, "glass", 0.23f);
        InitGlassesFemale(glass);
        partsDBFemale.Add(glass);

    }

    /// <summary>
    /// Registers 26 female bodies with indices 1 through 26 in order. Indices must stay contiguous
    /// from 1, because GetRandomBodyParam picks from 1..Count and GetResInfo returns null for any
    /// index missing from the list.
    /// </summary>
    private void InitBodysFemale(rolePartRes p)
    {
        rolePartInfo i = new rolePartInfo(1, "createRolePart/body_f_01", 142, 246);
        p.data.Add(i);

        i = new rolePartInfo(2, "createRolePart/body_f_02", 115, 246);
        p.data.Add(i);

        i = new rolePartInfo(3, "createRolePart/body_f_03", 95, 246);
        p.data.Add(i);

        i = new rolePartInfo(4, "createRolePart/body_f_04", 133, 246);
        p.data.Add(i);

        i = new rolePartInfo(5, "createRolePart/body_f_05", 121, 246);
        p.data.Add(i);

        i = new rolePartInfo(6, "createRolePart/body_f_06", 122, 246);
        p.data.Add(i);

        i = new rolePartInfo(7, "createRolePart/body_f_07", 115, 246);
        p.data.Add(i);

        i = new rolePartInfo(8, "createRolePart/body_f_08", 68, 246);
        p.data.Add(i);

        // From this entry the index and the file number diverge: index 9 loads body_f_10. From
        // index 19 on the gap grows to two, so index 19 loads body_f_21.
        i = new rolePartInfo(9, "createRolePart/body_f_10", 128, 246);
        p.data.Add(i);

        i = new rolePartInfo(10, "createRolePart/body_f_11", 118, 246);
        p.data.Add(i);

        i = new rolePartInfo(11, "createRolePart/body_f_12", 95, 246);
        p.data.Add(i);

        i = new rolePartInfo(12, "createRolePart/body_f_13", 88, 246);
        p.data.Add(i);

        i = new rolePartInfo(13, "createRolePart/body_f_14", 113, 246);
        p.data.Add(i);

        i = new rolePartInfo(14, "createRolePart/body_f_15", 137, 246);
        p.data.Add(i);

        i = new rolePartInfo(15, "createRolePart/body_f_16", 123, 246);
        p.data.Add(i);

        i = new rolePartInfo(16, "createRolePart/body_f_17", 138, 246);
        p.data.Add(i);

        i = new rolePartInfo(17, "createRolePart/body_f_18", 115, 246);
        p.data.Add(i);

        i = new rolePartInfo(18, "createRolePart/body_f_19", 68, 246);
        p.data.Add(i);

        i = new rolePartInfo(19, "createRolePart/body_f_21", 128, 246);
        p.data.Add(i);

        // Most female bodies use 246 as their second offset, but entries 20, 23, 24, 25 and 26 use
        // 216, 225, 196, 248 and 244.
        i = new rolePartInfo(20, "createRolePart/body_f_22", 60, 216);
        p.data.Add(i);

        i = new rolePartInfo(21, "createRolePart/body_f_23", 32, 246);
        p.data.Add(i);

        i = new rolePartInfo(22, "createRolePart/body_f_24", 29, 246);
        p.data.Add(i);

        i = new rolePartInfo(23, "createRolePart/body_f_25", 53, 225);
        p.data.Add(i);

        i = new rolePartInfo(24, "createRolePart/body_f_26", 39, 196);
        p.data.Add(i);

        i = new rolePartInfo(25, "createRolePart/body_f_27", 68, 248);
        p.data.Add(i);

        i = new rolePartInfo(26, "createRolePart/body_f_28", 112, 244);
        p.data.Add(i);
    }

    /// <summary>
    /// Thirteen eye variants share one offset pair, including a negative x of -1, so only the
    /// resource path differs between them.
    /// </summary>
    private void InitEyesFemale(rolePartRes p)
    {

        rolePartInfo eye = new rolePartInfo(1, "createRolePart/eye_f_01", -1, 108);
        p.data.Add(eye);

        eye = new rolePartInfo(2, "createRolePart/eye_f_02", -1, 108);
        p.data.Add(eye);

        eye = new rolePartInfo(3, "createRolePart/eye_f_03", -1, 108);
        p.data.Add(eye);

        eye = new rolePartInfo(4, "createRolePart/eye_f_04", -1, 108);
        p.data.Add(eye);

        eye = new rolePartInfo(5, "createRolePart/eye_f_05", -1, 108);
        p.data.Add(eye);

        eye = new rolePartInfo(6, "createRolePart/eye_f_06", -1, 108);
        p.data.Add(eye);

        eye = new rolePartInfo(7, "createRolePart/eye_f_07", -1, 108);
        p.data.Add(eye);

        eye = new rolePartInfo(8, "createRolePart/eye_f_08", -1, 108);
        p.data.Add(eye);

        eye = new rolePartInfo(9, "createRolePart/eye_f_09", -1, 108);
        p.data.Add(eye);

        eye = new rolePartInfo(10, "createRolePart/eye_f_10", -1, 108);
        p.data.Add(eye);

        eye = new rolePartInfo(11, "createRolePart/eye_f_11", -1, 108);
        p.data.Add(eye);

        eye = new rolePartInfo(12, "createRolePart/eye_f_12", -1, 108);
        p.data.Add(eye);

        eye = new rolePartInfo(13, "createRolePart/eye_f_13", -1, 108);
        p.data.Add(eye);
    }

    /// <summary>
    /// Thirteen eyebrow variants, all at offset 0,67.
    /// </summary>
    private void InitEyebowsFemale(rolePartRes p)
    {

        rolePartInfo eyebow = new rolePartInfo(1, "createRolePart/eyebow_f_01", 0, 67);
        p.data.Add(eyebow);

        eyebow = new rolePartInfo(2, "createRolePart/eyebow_f_02", 0, 67);
        p.data.Add(eyebow);


        eyebow = new rolePartInfo(3, "createRolePart/eyebow_f_03", 0, 67);
        p.data.Add(eyebow);

        eyebow = new rolePartInfo(4, "createRolePart/eyebow_f_04", 0, 67);
        p.data.Add(eyebow);

        eyebow = new rolePartInfo(5, "createRolePart/eyebow_f_05", 0, 67);
        p.data.Add(eyebow);

        eyebow = new rolePartInfo(6, "createRolePart/eyebow_f_06", 0, 67);
        p.data.Add(eyebow);

        eyebow = new rolePartInfo(7, "createRolePart/eyebow_f_07", 0, 67);
        p.data.Add(eyebow);

        eyebow = new rolePartInfo(8, "createRolePart/eyebow_f_08", 0, 67);
        p.data.Add(eyebow);

        eyebow = new rolePartInfo(9, "createRolePart/eyebow_f_09", 0, 67);
        p.data.Add(eyebow);

        eyebow = new rolePartInfo(10, "createRolePart/eyebow_f_10", 0, 67);
        p.data.Add(eyebow);

        eyebow = new rolePartInfo(11, "createRolePart/eyebow_f_11", 0, 67);
        p.data.Add(eyebow);

        eyebow = new rolePartInfo(12, "createRolePart/eyebow_f_12", 0, 67);
        p.data.Add(eyebow);

        eyebow = new rolePartInfo(13, "createRolePart/eyebow_f_13", 0, 67);
        p.data.Add(eyebow);
    }

    /// <summary>
    /// Only eight face variants, all at 192,52, so a random face pick spans 1..8 while eyes and
    /// eyebrows span 1..13.
    /// </summary>
    private void InitFacesFemale(rolePartRes p)
    {
        rolePartInfo face = new rolePartInfo(1, "createRolePart/face_f_01", 192, 52);
        p.data.Add(face);


        face = new rolePartInfo(2, "createRolePart/face_f_02", 192, 52);
        p.data.Add(face);



        face = new rolePartInfo(3, "createRolePart/face_f_03", 192, 52);
        p.data.Add(face);


        face = new rolePartInfo(4, "createRolePart/face_f_04", 192, 52);
        p.data.Add(face);


        face = new rolePartInfo(5, "createRolePart/face_f_05", 192, 52);
        p.data.Add(face);



        face = new rolePartInfo(6, "createRolePart/face_f_06", 192, 52);
        p.data.Add(face);

        face = new rolePartInfo(7, "createRolePart/face_f_07", 192, 52);
        p.data.Add(face);


        face = new rolePartInfo(8, "createRolePart/face_f_08", 192, 52);
        p.data.Add(face);
    }

    /// <summary>
    /// This is the only part type where most entries pass a second resource and offset. Entries 3,
    /// 15, 26 and 28 pass an empty second path explicitly, and their second offset falls back to
    /// 0,0.
    /// </summary>
    private void InitHairsFemale(rolePartRes p)
    {
        // For example, index 1 draws hair_f_01 at 164,42 and also carries rhair_f_01 at 192,160.
        rolePartInfo hair = new rolePartInfo(1, "createRolePart/hair_f_01", 164, 42, "createRolePart/rhair_f_01", 192, 160);
        p.data.Add(hair);

        hair = new rolePartInfo(2, "createRolePart/hair_f_02", 114, 41, "createRolePart/rhair_f_02", 160, 160);
        p.data.Add(hair);

        hair = new rolePartInfo(3, "createRolePart/hair_f_03", 185, 8, "");
        p.data.Add(hair);

        hair = new rolePartInfo(4, "createRolePart/hair_f_04", 146, 39, "createRolePart/rhair_f_04", 194, 160);
        p.data.Add(hair);

        hair = new rolePartInfo(5, "createRolePart/hair_f_05", 163, 35, "createRolePart/rhair_f_05", 186, 160);
        p.data.Add(hair);

        hair = new rolePartInfo(6, "createRolePart/hair_f_06", 166, 43, "createRolePart/rhair_f_06", 185, 160);
        p.data.Add(hair);

        hair = new rolePartInfo(7, "createRolePart/hair_f_07", 163, 36, "createRolePart/rhair_f_07", 153, 160);
        p.data.Add(hair);

        hair = new rolePartInfo(8, "createRolePart/hair_f_08", 162, 37, "createRolePart/rhair_f_08", 190, 160);
        p.data.Add(hair);

        hair = new rolePartInfo(9, "createRolePart/hair_f_09", 111, 36, "createRolePart/rhair_f_09", 84, 160);
        p.data.Add(hair);

        hair = new rolePartInfo(10, "createRolePart/hair_f_10", 173, 37, "createRolePart/rhair_f_10", 182, 160);
        p.data.Add(hair);

        hair = new rolePartInfo(11, "createRolePart/hair_f_11", 127, 40, "createRolePart/rhair_f_11", 165, 170);
        p.data.Add(hair);

        hair = new rolePartInfo(12, "createRolePart/hair_f_12", 185, 35, "createRolePart/rhair_f_12", 193, 170);
        p.data.Add(hair);

        hair = new rolePartInfo(13, "createRolePart/hair_f_13", 147, 38, "createRolePart/rhair_f_13", 193, 170);
        p.data.Add(hair);

        hair = new rolePartInfo(14, "createRolePart/hair_f_14", 175, 41, "createRolePart/rhair_f_14", 198, 160);
        p.data.Add(hair);

        hair = new rolePartInfo(15, "createRolePart/hair_f_15", 148, 17, "");
        p.data.Add(hair);

        hair = new rolePartInfo(16, "createRolePart/hair_f_16", 179, 46, "createRolePart/rhair_f_16", 124, 46);
        p.data.Add(hair);

        hair = new rolePartInfo(17, "createRolePart/hair_f_17", 166, 43, "createRolePart/rhair_f_17", 185, 160);
        p.data.Add(hair);

        hair = new rolePartInfo(18, "createRolePart/hair_f_18", 185, 46, "createRolePart/rhair_f_18", 303, 46);
        p.data.Add(hair);

        hair = new rolePartInfo(19, "createRolePart/hair_f_19", 163, 21, "createRolePart/rhair_f_19", 94, 160);
        p.data.Add(hair);

        hair = new rolePartInfo(20, "createRolePart/hair_f_20", 174, 38, "createRolePart/rhair_f_20", 193, 160);
        p.data.Add(hair);

        hair = new rolePartInfo(21, "createRolePart/hair_f_21", 111, 10, "createRolePart/rhair_f_21", 100, 160);
        p.data.Add(hair);

        hair = new rolePartInfo(22, "createRolePart/hair_f_22", 169, 40, "createRolePart/rhair_f_22", 204, 160);
        p.data.Add(hair);

        hair = new rolePartInfo(23, "createRolePart/hair_f_23", 169, 41, "createRolePart/rhair_f_23", 209, 29);
        p.data.Add(hair);


        hair = new rolePartInfo(24, "createRolePart/hair_f_24", 134, 0, "createRolePart/rhair_f_24", 193, 104);
        p.data.Add(hair);

        hair = new rolePartInfo(25, "createRolePart/hair_f_25", 171, 31, "createRolePart/rhair_f_25", 88, 0);
        p.data.Add(hair);


        hair = new rolePartInfo(26, "createRolePart/hair_f_26", 158, 11, "");
        p.data.Add(hair);


        hair = new rolePartInfo(27, "createRolePart/hair_f_27", 133, 43, "createRolePart/rhair_f_27", 143, 134);
        p.data.Add(hair);

        hair = new rolePartInfo(28, "createRolePart/hair_f_28", 158, 18, "");
        p.data.Add(hair);
    }

    /// <summary>
    /// Twelve mouths share the offset 42,157; index 13 alone uses 35,165.
    /// </summary>
    private void InitMouthesFemale(rolePartRes p)
    {
        rolePartInfo mouth = new rolePartInfo(1, "createRolePart/mouth_f_01", 42, 157);
        p.data.Add(mouth);

        mouth = new rolePartInfo(2, "createRolePart/mouth_f_02", 42, 157);
        p.data.Add(mouth);

        mouth = new rolePartInfo(3, "createRolePart/mouth_f_03", 42, 157);
        p.data.Add(mouth);

        mouth = new rolePartInfo(4, "createRolePart/mouth_f_04", 42, 157);
        p.data.Add(mouth);


        mouth = new rolePartInfo(5, "createRolePart/mouth_f_05", 42, 157);
        p.data.Add(mouth);

        mouth = new rolePartInfo(6, "createRolePart/mouth_f_06", 42, 157);
        p.data.Add(mouth);

        mouth = new rolePartInfo(7, "createRolePart/mouth_f_07", 42, 157);
        p.data.Add(mouth);

        mouth = new rolePartInfo(8, "createRolePart/mouth_f_08", 42, 157);
        p.data.Add(mouth);

        mouth = new rolePartInfo(9, "createRolePart/mouth_f_09", 42, 157);
        p.data.Add(mouth);

        mouth = new rolePartInfo(10, "createRolePart/mouth_f_10", 42, 157);
        p.data.Add(mouth);

        mouth = new rolePartInfo(11, "createRolePart/mouth_f_11", 42, 157);
        p.data.Add(mouth);

        mouth = new rolePartInfo(12, "createRolePart/mouth_f_12", 42, 157);
        p.data.Add(mouth);

        mouth = new rolePartInfo(13, "createRolePart/mouth_f_13", 35, 165);
        p.data.Add(mouth);
    }

    /// <summary>
    /// Ten nose variants, all at 42,108.
    /// </summary>
    private void InitNosesFemale(rolePartRes p)
    {
        rolePartInfo nose = new rolePartInfo(1, "createRolePart/nose_f_01", 42, 108);
        p.data.Add(nose);

        nose = new rolePartInfo(2, "createRolePart/nose_f_02", 42, 108);
        p.data.Add(nose);

        nose = new rolePartInfo(3, "createRolePart/nose_f_03", 42, 108);
        p.data.Add(nose);

        nose = new rolePartInfo(4, "createRolePart/nose_f_04", 42, 108);
        p.data.Add(nose);

        nose = new rolePartInfo(5, "createRolePart/nose_f_05", 42, 108);
        p.data.Add(nose);

        nose = new rolePartInfo(6, "createRolePart/nose_f_06", 42, 108);
        p.data.Add(nose);

        nose = new rolePartInfo(7, "createRolePart/nose_f_07", 42, 108);
        p.data.Add(nose);

        nose = new rolePartInfo(8, "createRolePart/nose_f_08", 42, 108);
        p.data.Add(nose);

        nose = new rolePartInfo(9, "createRolePart/nose_f_09", 42, 108);
        p.data.Add(nose);

        nose = new rolePartInfo(10, "createRolePart/nose_f_10", 42, 108);
        p.data.Add(nose);
    }

    /// <summary>
    /// Slot 1 holds an entry with an empty path and zero offsets. GetRandomBodyParam assigns index
    /// 1 whenever its glasses roll fails and otherwise draws from indices 2..10.
    /// </summary>
    private void InitGlassesFemale(rolePartRes p)
    {
        // This entry must stay at index 1, because the random picker hard-codes 1 for it and
        // starts its other range at 2 to skip it.
        rolePartInfo glass = new rolePartInfo(1, "", 0, 0);
        p.data.Add(glass);

        glass = new rolePartInfo(2, "createRolePart/glasses_f_02", 179, 128);
        p.data.Add(glass);

        glass = new rolePartInfo(3, "createRolePart/glasses_f_03", 179, 128);
        p.data.Add(glass);

        glass = new rolePartInfo(4, "createRolePart/glasses_f_04", 179, 128);
        p.data.Add(glass);

        glass = new rolePartInfo(5, "createRolePart/glasses_f_05", 179, 128);
        p.data.Add(glass);

        glass = new rolePartInfo(6, "createRolePart/glasses_f_06", 179, 128);
        p.data.Add(glass);

        glass = new rolePartInfo(7, "createRolePart/glasses_f_07", 179, 128);
        p.data.Add(glass);

        glass = new rolePartInfo(8, "createRolePart/glasses_f_08", 179, 128);
        p.data.Add(glass);

        glass = new rolePartInfo(9, "createRolePart/glasses_f_09", 179, 128);
        p.data.Add(glass);

        glass = new rolePartInfo(10, "createRolePart/glasses_f_10", 179, 128);
        p.data.Add(glass);
    }

    /// <summary>
    /// Uses the same slot order as InitFemaleData, so both sexes share the same partID values in
    /// GetResInfo.
    /// </summary>
    private void InitMaleData()
    {
        rolePartRes body = new rolePartRes(0, "body",0.23f);
        InitBodysMale(body);
        partsDBMale.Add(body);

        rolePartRes eye = new rolePartRes(1, "eye", 0.23f);
        InitEyesMale(eye);
        partsDBMale.Add(eye);

        rolePartRes eyebow = new rolePartRes(2, "eyebow", 0.23f);
        InitEyebowsMale(eyebow);
        partsDBMale.Add(eyebow);

        rolePartRes face = new rolePartRes(3, "face", 0.23f);
        InitFacesMale(face);
        partsDBMale.Add(face);


        rolePartRes hair = new rolePartRes(4, "hair", 0.23f);
        InitHairsMale(hair);
        partsDBMale.Add(hair);

        rolePartRes mouth = new rolePartRes(5, "mouth", 0.23f);
        InitMouthesMale(mouth);
        partsDBMale.Add(mouth);


        rolePartRes nose = new rolePartRes(6, "nose", 0.23f);
        InitNosesMale(nose);
        partsDBMale.Add(nose);

        rolePartRes glass = new rolePartRes(7, "glass", 0.23f);
        InitGlassesMale(glass);
        partsDBMale.Add(glass);
    }

    /// <summary>
    /// Twenty-five male bodies, with indices 1..25 matching their file numbers. Most use 226 as
    /// their second offset, but entries 22 and 25 use 214 and 223.
    /// </summary>
    private void InitBodysMale(rolePartRes p)
    {
        rolePartInfo i = new rolePartInfo(1, "createRolePart/body_m_01", 131, 226);
        p.data.Add(i);

        i = new rolePartInfo(2, "createRolePart/body_m_02", 130, 226);
        p.data.Add(i);

        i = new rolePartInfo(3, "createRolePart/body_m_03", 83, 226);
        p.data.Add(i);

        i = new rolePartInfo(4, "createRolePart/body_m_04", 98, 226);
        p.data.Add(i);

        i = new rolePartInfo(5, "createRolePart/body_m_05", 119, 226);
        p.data.Add(i);

        i = new rolePartInfo(6, "createRolePart/body_m_06", 73, 226);
        p.data.Add(i);

        i = new rolePartInfo(7, "createRolePart/body_m_07", 139, 226);
        p.data.Add(i);

        i = new rolePartInfo(8, "createRolePart/body_m_08", 75, 226);
        p.data.Add(i);

        i = new rolePartInfo(9, "createRolePart/body_m_09", 164, 226);
        p.data.Add(i);

        i = new rolePartInfo(10, "createRolePart/body_m_10", 95, 226);
        p.data.Add(i);

        i = new rolePartInfo(11, "createRolePart/body_m_11", 129, 226);
        p.data.Add(i);

        i = new rolePartInfo(12, "createRolePart/body_m_12", 128, 226);
        p.data.Add(i);

        i = new rolePartInfo(13, "createRolePart/body_m_13", 82, 226);
        p.data.Add(i);

        i = new rolePartInfo(14, "createRolePart/body_m_14", 96, 226);
        p.data.Add(i);

        i = new rolePartInfo(15, "createRolePart/body_m_15", 117, 226);
        p.data.Add(i);

        i = new rolePartInfo(16, "createRolePart/body_m_16", 74, 226);
        p.data.Add(i);

        i = new rolePartInfo(17, "createRolePart/body_m_17", 139, 226);
        p.data.Add(i);

        i = new rolePartInfo(18, "createRolePart/body_m_18", 114, 226);
        p.data.Add(i);

        i = new rolePartInfo(19, "createRolePart/body_m_19", 159, 226);
        p.data.Add(i);

        i = new rolePartInfo(20, "createRolePart/body_m_20", 95, 226);
        p.data.Add(i);

        i = new rolePartInfo(21, "createRolePart/body_m_21", 127, 226);
        p.data.Add(i);

        i = new rolePartInfo(22, "createRolePart/body_m_22", 98, 214);
        p.data.Add(i);

        i = new rolePartInfo(23, "createRolePart/body_m_23", 104, 226);
        p.data.Add(i);

        i = new rolePartInfo(24, "createRolePart/body_m_24", 81, 226);
        p.data.Add(i);

        i = new rolePartInfo(25, "createRolePart/body_m_25", 62, 223);
        p.data.Add(i);
    }

    /// <summary>
    /// Thirteen male eye variants, all at 0,94.
    /// </summary>
    private void InitEyesMale(rolePartRes p)
    {
        rolePartInfo i = new rolePartInfo(1, "createRolePart/eye_m_01", 0, 94);
        p.data.Add(i);

        i = new rolePartInfo(2, "createRolePart/eye_m_02", 0, 94);
        p.data.Add(i);

        i = new rolePartInfo(3, "createRolePart/eye_m_03", 0, 94);
        p.data.Add(i);

        i = new rolePartInfo(4, "createRolePart/eye_m_04", 0, 94);
        p.data.Add(i);

        i = new rolePartInfo(5, "createRolePart/eye_m_05", 0, 94);
        p.data.Add(i);

        i = new rolePartInfo(6, "createRolePart/eye_m_06", 0, 94);
        p.data.Add(i);

        i = new rolePartInfo(7, "createRolePart/eye_m_07", 0, 94);
        p.data.Add(i);

        i = new rolePartInfo(8, "createRolePart/eye_m_08", 0, 94);
        p.data.Add(i);

        i = new rolePartInfo(9, "createRolePart/eye_m_09", 0, 94);
        p.data.Add(i);

        i = new rolePartInfo(10, "createRolePart/eye_m_10", 0, 94);
        p.data.Add(i);

        i = new rolePartInfo(11, "createRolePart/eye_m_11", 0, 94);
        p.data.Add(i);

        i = new rolePartInfo(12, "createRolePart/eye_m_12", 0, 94);
        p.data.Add(i);

        i = new rolePartInfo(13, "createRolePart/eye_m_13", 0, 94);
        p.data.Add(i);
    }

    /// <summary>
    /// Thirteen male eyebrow variants, all at 0,64.
    /// </summary>
    private void InitEyebowsMale(rolePartRes p)
    {
        rolePartInfo i = new rolePartInfo(1, "createRolePart/eyebow_m_01", 0, 64);
        p.data.Add(i);

        i = new rolePartInfo(2, "createRolePart/eyebow_m_02", 0, 64);
        p.data.Add(i);

        i = new rolePartInfo(3, "createRolePart/eyebow_m_03", 0, 64);
        p.data.Add(i);

        i = new rolePartInfo(4, "createRolePart/eyebow_m_04", 0, 64);
        p.data.Add(i);

        i = new rolePartInfo(5, "createRolePart/eyebow_m_05", 0, 64);
        p.data.Add(i);

        i = new rolePartInfo(6, "createRolePart/eyebow_m_06", 0, 64);
        p.data.Add(i);

        i = new rolePartInfo(7, "createRolePart/eyebow_m_07", 0, 64);
        p.data.Add(i);

        i = new rolePartInfo(8, "createRolePart/eyebow_m_08", 0, 64);
        p.data.Add(i);

        i = new rolePartInfo(9, "createRolePart/eyebow_m_09", 0, 64);
        p.data.Add(i);

        i = new rolePartInfo(10, "createRolePart/eyebow_m_10", 0, 64);
        p.data.Add(i);

        i = new rolePartInfo(11, "createRolePart/eyebow_m_11", 0, 64);
        p.data.Add(i);

        i = new rolePartInfo(12, "createRolePart/eyebow_m_12", 0, 64);
        p.data.Add(i);

        i = new rolePartInfo(13, "createRolePart/eyebow_m_13", 0, 64);
        p.data.Add(i);
    }

    /// <summary>
    /// Eight male faces at 198,49, giving a random range of 1..8.
    /// </summary>
    private void InitFacesMale(rolePartRes p)
    {
        rolePartInfo i = new rolePartInfo(1, "createRolePart/face_m_01", 198, 49);
        p.data.Add(i);


        i = new rolePartInfo(2, "createRolePart/face_m_02", 198, 49);
        p.data.Add(i);

        i = new rolePartInfo(3, "createRolePart/face_m_03", 198, 49);
        p.data.Add(i);

        i = new rolePartInfo(4, "createRolePart/face_m_04", 198, 49);
        p.data.Add(i);

        i = new rolePartInfo(5, "createRolePart/face_m_05", 198, 49);
        p.data.Add(i);

        i = new rolePartInfo(6, "createRolePart/face_m_06", 198, 49);
        p.data.Add(i);

        i = new rolePartInfo(7, "createRolePart/face_m_07", 198, 49);
        p.data.Add(i);

        i = new rolePartInfo(8, "createRolePart/face_m_08", 198, 49);
        p.data.Add(i);
    }

    /// <summary>
    /// Most male hair entries omit the second path, which leaves resName2 empty and
    /// offsetX2/offsetY2 at 0. Only indices 6, 8, 9 and 21 carry a second image.
    /// </summary>
    private void InitHairsMale(rolePartRes p)
    {
        rolePartInfo i = new rolePartInfo(1, "createRolePart/hair_m_01", 170, 30);
        p.data.Add(i);

        i = new rolePartInfo(2, "createRolePart/hair_m_02", 190, 25);
        p.data.Add(i);

        i = new rolePartInfo(3, "createRolePart/hair_m_03", 198, 49);
        p.data.Add(i);

        i = new rolePartInfo(4, "createRolePart/hair_m_04", 195, 8);
        p.data.Add(i);

        i = new rolePartInfo(5, "createRolePart/hair_m_05", 174, 23);
        p.data.Add(i);

        i = new rolePartInfo(6, "createRolePart/hair_m_06", 155, 18, "createRolePart/rhair_m_06", 186, 144);
        p.data.Add(i);

        i = new rolePartInfo(7, "createRolePart/hair_m_07", 195, 6);
        p.data.Add(i);

        i = new rolePartInfo(8, "createRolePart/hair_m_08", 192, 0, "createRolePart/rhair_m_08", 193, 182);
        p.data.Add(i);

        i = new rolePartInfo(9, "createRolePart/hair_m_09", 199, 48, "createRolePart/rhair_m_09", 244, 181);
        p.data.Add(i);

        i = new rolePartInfo(10, "createRolePart/hair_m_10", 146, 3);
        p.data.Add(i);

        i = new rolePartInfo(11, "createRolePart/hair_m_11", 165, 28);
        p.data.Add(i);

        i = new rolePartInfo(12, "createRolePart/hair_m_12", 183, 24);
        p.data.Add(i);

        i = new rolePartInfo(13, "createRolePart/hair_m_13", 196, 39);
        p.data.Add(i);

        i = new rolePartInfo(14, "createRolePart/hair_m_14", 192, 30);
        p.data.Add(i);

        i = new rolePartInfo(15, "createRolePart/hair_m_15", 184, 30);
        p.data.Add(i);

        i = new rolePartInfo(16, "createRolePart/hair_m_16", 182, 27);
        p.data.Add(i);

        i = new rolePartInfo(17, "createRolePart/hair_m_17", 171, 17);
        p.data.Add(i);

        i = new rolePartInfo(18, "createRolePart/hair_m_18", 175, 23);
        p.data.Add(i);

        i = new rolePartInfo(19, "createRolePart/hair_m_19", 188, 25);
        p.data.Add(i);

        i = new rolePartInfo(20, "createRolePart/hair_m_20", 193, 0);
        p.data.Add(i);

        i = new rolePartInfo(21, "createRolePart/hair_m_21", 158, 37, "createRolePart/rhair_m_09", 194, 144);
        p.data.Add(i);

        i = new rolePartInfo(22, "createRolePart/hair_m_22", 148, 36);
        p.data.Add(i);

        i = new rolePartInfo(23, "createRolePart/hair_m_23", 161, 15);
        p.data.Add(i);

        // From here the index trails the file number by two: index 24 loads hair_m_26 and index 25
        // loads hair_m_27.
        i = new rolePartInfo(24, "createRolePart/hair_m_26", 157, 11);
        p.data.Add(i);

        i = new rolePartInfo(25, "createRolePart/hair_m_27", 112, 3);
        p.data.Add(i);
    }

    /// <summary>
    /// Thirteen male mouths, all at 32,149.
    /// </summary>
    private void InitMouthesMale(rolePartRes p)
    {
        rolePartInfo i = new rolePartInfo(1, "createRolePart/mouth_m_01", 32, 149);
        p.data.Add(i);

        i = new rolePartInfo(2, "createRolePart/mouth_m_02", 32, 149);
        p.data.Add(i);

        i = new rolePartInfo(3, "createRolePart/mouth_m_03", 32, 149);
        p.data.Add(i);

        i = new rolePartInfo(4, "createRolePart/mouth_m_04", 32, 149);
        p.data.Add(i);

        i = new rolePartInfo(5, "createRolePart/mouth_m_05", 32, 149);
        p.data.Add(i);

        i = new rolePartInfo(6, "createRolePart/mouth_m_06", 32, 149);
        p.data.Add(i);

        i = new rolePartInfo(7, "createRolePart/mouth_m_07", 32, 149);
        p.data.Add(i);

        i = new rolePartInfo(8, "createRolePart/mouth_m_08", 32, 149);
        p.data.Add(i);

        i = new rolePartInfo(9, "createRolePart/mouth_m_09", 32, 149);
        p.data.Add(i);

        i = new rolePartInfo(10, "createRolePart/mouth_m_10", 32, 149);
        p.data.Add(i);

        i = new rolePartInfo(11, "createRolePart/mouth_m_11", 32, 149);
        p.data.Add(i);

        i = new rolePartInfo(12, "createRolePart/mouth_m_12", 32, 149);
        p.data.Add(i);

        i = new rolePartInfo(13, "createRolePart/mouth_m_13", 32, 149);
        p.data.Add(i);
    }

    /// <summary>
    /// Ten male noses, all at 32,94.
    /// </summary>
    private void InitNosesMale(rolePartRes p)
    {
        rolePartInfo i = new rolePartInfo(1, "createRolePart/nose_m_01", 32, 94);
        p.data.Add(i);

        i = new rolePartInfo(2, "createRolePart/nose_m_02", 32, 94);
        p.data.Add(i);

        i = new rolePartInfo(3, "createRolePart/nose_m_03", 32, 94);
        p.data.Add(i);

        i = new rolePartInfo(4, "createRolePart/nose_m_04", 32, 94);
        p.data.Add(i);

        i = new rolePartInfo(5, "createRolePart/nose_m_05", 32, 94);
        p.data.Add(i);

        i = new rolePartInfo(6, "createRolePart/nose_m_06", 32, 94);
        p.data.Add(i);

        i = new rolePartInfo(7, "createRolePart/nose_m_07", 32, 94);
        p.data.Add(i);

        i = new rolePartInfo(8, "createRolePart/nose_m_08", 32, 94);
        p.data.Add(i);

        i = new rolePartInfo(9, "createRolePart/nose_m_09", 32, 94);
        p.data.Add(i);

        i = new rolePartInfo(10, "createRolePart/nose_m_10", 32, 94);
        p.data.Add(i);
    }

    /// <summary>
    /// There are eight male entries, so when a male look wears glasses the pick ranges over 2..8.
    /// </summary>
    private void InitGlassesMale(rolePartRes p)
    {
        rolePartInfo i = new rolePartInfo(1, "", 0, 0);
        p.data.Add(i);

        i = new rolePartInfo(2, "createRolePart/glasses_m_02", 184, 110);
        p.data.Add(i);

        i = new rolePartInfo(3, "createRolePart/glasses_m_03", 184, 110);
        p.data.Add(i);

        i = new rolePartInfo(4, "createRolePart/glasses_m_04", 184, 110);
        p.data.Add(i);

        i = new rolePartInfo(5, "createRolePart/glasses_m_05", 184, 110);
        p.data.Add(i);

        i = new rolePartInfo(6, "createRolePart/glasses_m_06", 184, 110);
        p.data.Add(i);

        i = new rolePartInfo(7, "createRolePart/glasses_m_07", 184, 110);
        p.data.Add(i);

        i = new rolePartInfo(8, "createRolePart/glasses_m_08", 184, 110);
        p.data.Add(i);
    }

    /// <summary>
    /// Selects the catalogue for the requested sex, takes the part type at position partID, then
    /// scans its variants for the first whose index equals the requested one. It returns null when
    /// nothing matches, for example index 0 or index 27 for female bodies. A partID outside 0..7,
    /// or any call before InitData, throws ArgumentOutOfRangeException from the List indexer. If
    /// bMale is omitted, the male catalogue is searched. For example, GetResInfo(4, 2, false)
    /// returns the female hair entry for hair_f_02 at 114,41.
    /// </summary>
    public rolePartInfo GetResInfo(int partID, int index, bool bMale = true)
    {
        rolePartInfo rri = null;
        List<rolePartInfo> list;
        if (bMale)
            list = partsDBMale[partID].data;
        else
            list = partsDBFemale[partID].data;
        // A linear scan is used rather than list[index - 1], so entries are found even if their
        // indices are out of position order. If two entries share an index, the first one wins.
        foreach( var v in list)
        {
            if ( v.index == index )
            {
                rri = v;
                break;
            }
        }
        return rri;
    }

    /// <summary>
    /// Draws one random look for the chosen sex and returns it through param. Each part's range
    /// comes from its catalogue's Count, so adding or removing variants changes the range with no
    /// edit here, as long as indices stay 1..Count. Slots 0..7 are read by number, so this depends
    /// on InitData's append order and throws if InitData has not run.
    /// </summary>
    public void GetRandomBodyParam(out BodyPartParam param,bool bMale)
    {
        BodyPartParam newParam = new BodyPartParam();
        if (bMale)
        {
            // UnityEngine.Random.Range with int arguments excludes the upper bound, so Count + 1
            // gives 1..Count inclusive; for the 25 male bodies that is 1..25.
            newParam.body = UnityEngine.Random.Range(1, partsDBMale[0].data.Count + 1);
            newParam.eye = UnityEngine.Random.Range(1, partsDBMale[1].data.Count + 1);
            newParam.eyeBow = UnityEngine.Random.Range(1, partsDBMale[2].data.Count + 1);
            newParam.face = UnityEngine.Random.Range(1, partsDBMale[3].data.Count + 1);
            newParam.hair = UnityEngine.Random.Range(1, partsDBMale[4].data.Count + 1);
            newParam.mouth = UnityEngine.Random.Range(1, partsDBMale[5].data.Count + 1);
            newParam.nose = UnityEngine.Random.Range(1, partsDBMale[6].data.Count + 1);

            // Range(1, 10) returns 1..9, and only 8 or 9 pass the test, giving a 2-in-9 chance of
            // glasses.
            if( UnityEngine.Random.Range(1,10) > 7)
            {
                // Starting at 2 skips entry 1; with eight male entries this yields 2..8.
                newParam.glass = UnityEngine.Random.Range(2, partsDBMale[7].data.Count + 1);
            }
            else
            {
                // Entry 1 is the one with an empty path and zero offsets.
                newParam.glass = 1;
            }
        }
        else
        {
            // The female branch mirrors the male one but reads partsDBFemale with the same slot
            // numbers. The female counts give ranges such as 1..26 for body and 1..28 for hair.
            newParam.body = UnityEngine.Random.Range(1, partsDBFemale[0].data.Count + 1);
            newParam.eye = UnityEngine.Random.Range(1, partsDBFemale[1].data.Count + 1);
            newParam.eyeBow = UnityEngine.Random.Range(1, partsDBFemale[2].data.Count + 1);
            newParam.face = UnityEngine.Random.Range(1, partsDBFemale[3].data.Count + 1);
            newParam.hair = UnityEngine.Random.Range(1, partsDBFemale[4].data.Count + 1);
            newParam.mouth = UnityEngine.Random.Range(1, partsDBFemale[5].data.Count + 1);
            newParam.nose = UnityEngine.Random.Range(1, partsDBFemale[6].data.Count + 1);
            // Uses the same 2-in-9 roll as the male branch; on success the draw spans 2..10 over
            // the ten female entries.
            if (UnityEngine.Random.Range(1, 10) > 7)
            {
                newParam.glass = UnityEngine.Random.Range(2, partsDBFemale[7].data.Count + 1);
            }
            else
            {
                newParam.glass = 1;
            }
        }

        // An integer roll of 0..99 is shifted to -50..49, then scaled by 0.01 and 0.05, giving
        // -0.025 to 0.0245 in steps of 0.0005. For example, a roll of 80 gives 30 * 0.01 * 0.05 =
        // 0.015. Both sexes share this step.
        float f = (UnityEngine.Random.Range(0, 100) - 50) * 0.01f;
        f *= 0.05f;
        if (f < -0.05f)
            f = -0.05f;
        else if (f > 0.05f)
            f = 0.05f;
        newParam.eyebowOffsetY = f;

        // An independent roll for the eye, using the same formula and range as the eyebrow value,
        // so the three offsets vary separately.
        f = (UnityEngine.Random.Range(0, 100) - 50) * 0.01f;
        f *= 0.05f;
        if (f < -0.05f)
            f = -0.05f;
        else if (f > 0.05f)
            f = 0.05f;
        newParam.eyeOffsetY = f;

        // A third independent draw, this time for the mouth.
        f = (UnityEngine.Random.Range(0, 100) - 50) * 0.01f;
        f *= 0.05f;
        if (f < -0.05f)
            f = -0.05f;
        else if (f > 0.05f)
            f = 0.05f;
        newParam.mouthOffsetY = f;

        // param is assigned only here, after every field is set, and each call hands back a newly
        // created object.
        param = newParam;
    }
}
