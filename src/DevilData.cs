/*
 * Holds one devil's save state (id, learned, unlocked) together with its table row and the effect
 * parsed from that row's trigger argument. The save state goes through DataManager as JSON under
 * "devilData-" plus the id. Load re-reads the table row after deserialising, so Data and
 * affectData come from the table rather than from the stored copy.
 */
using CSV;
using System;
using UnityEngine;
using Debug = LLogger.Debug;
using UnityEngine.UI;


    public class DevilData
    {
        /// <summary>
        /// Parsed form of the trigger argument; only the fields the chosen effect kind uses are
        /// filled, the rest keep their zero defaults.
        /// </summary>
        public struct AffectData
        {
            public DevilAffectType type;
            public DevilSpeciallSign sign;
            public int monsterType;
            public float value;
        }
        public string Id;
        public bool Learned;
        public bool Unlocked;
        public AffectData affectData;

        public devils.line Data;

        public DevilData(string _id, bool _allInit = true, bool _learned = false, bool _unLocked = false)
        {
            Id = _id;
            Learned = _learned;
            Unlocked = _unLocked;

            // Passing false skips the table lookup, leaving Data null and affectData zeroed until
            // InitCsvData is called.
            if (_allInit)
                InitCsvData(_id);

        }
        public Sprite Icon { get { return IconManager.GetSpriteByAtlas(GlobalConfig.Atlas_Icon_Devil, Data.icon); } }
        public void InitCsvData(string _id)
        {
            Data = devils.getline(_id);
            // The first slash-separated token picks the effect kind. SpeicelSign and
            // MonsterDamageAdd need three tokens and AddBuff two; fewer tokens make the indexing
            // throw. A value such as 0.5 is parsed with the invariant culture, so a comma-decimal
            // locale does not change it.
            string[] tempArgs = Data.triggerArg.Split('/');
            affectData = new AffectData();
            switch ((DevilAffectType)int.Parse(tempArgs[0]))
            {
                case DevilAffectType.AddBuff:
                    affectData.type = DevilAffectType.AddBuff;
                    affectData.value = int.Parse(tempArgs[1]);
                    break;
                case DevilAffectType.SpeicelSign:
                    affectData.type = DevilAffectType.SpeicelSign;
                    affectData.sign =(DevilSpeciallSign)int.Parse(tempArgs[1]);
                    affectData.value = float.Parse(tempArgs[2], System.Globalization.CultureInfo.InvariantCulture);
                    break;
                case DevilAffectType.MonsterDamageAdd:
                    affectData.type = DevilAffectType.MonsterDamageAdd;
                    affectData.monsterType = int.Parse(tempArgs[1]);
                    affectData.value = float.Parse(tempArgs[2], System.Globalization.CultureInfo.InvariantCulture);
                    break;
                default:
                    // An unrecognised effect kind throws, so every table row must name one of the
                    // three handled kinds.
                    throw new ArgumentOutOfRangeException();

            }
        }
        public void Save()
        {
        DataManager.SetKey("devilData-" + Id, this);

        }
        public static DevilData Load(string id)
        {
        DevilData data= DataManager.GetKey<DevilData>("devilData-" + id);
            // Returns null when nothing was saved under this id.
            if (data == null)
            {
                return data;
            }
            data.InitCsvData(id);
            return data;
        }


    }
