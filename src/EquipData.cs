/*
 * Builds an equipment record from its equip table row: the linked effect row, buff immunities,
 * trap immunity, numeric props read from columns named after PropType members, upgrade material
 * and an extra prop bundle. Activated, Unlocked and Progress are state set by the constructor,
 * while everything else is filled only by InitCsvData. Optional columns left empty leave their
 * fields null, None or default.
 */
using CSV;
using System.Collections.Generic;
using Debug = LLogger.Debug;
using UnityEngine;

public class EquipData
{
    public string Id;
    public bool Activated;
    public bool Unlocked;
    public int Progress;
    public List<int> BuffImmuneList;
    public bool TrapImmune;
    public CSV.equip.line Data;
    public CSV.equip_effect.line Effect;

    public Dictionary<PropType, float> Props;
    public MaterialInfo Material;

    //额外属性组
    public WeaponType ExtraPropType;
    public List<EquipBundleProp> ExtraProps;

    public EquipData(string _id, bool _allInit = true, bool _activated = false, bool _unLocked = false)
    {
        Id = _id;
        Activated = _activated;
        Unlocked = _unLocked;
        Progress = 0;

        // Passing false leaves Data and every parsed field empty until InitCsvData runs.
        if (_allInit)
            InitCsvData(_id);
    }


    #region 基础资料初始化和材料解析
    public void InitCsvData(string _id)
    {
        Data = CSV.equip.getline(_id);
        if (GameUtils.CsvFieldNotEmpty(Data.effectID))
            Effect = CSV.equip_effect.getline(Data.effectID);

        #region Buff免疫数据读表解析
        if (GameUtils.CsvFieldNotEmpty(Data.buff_immune, false))
        {
            BuffImmuneList = new List<int>();

            // The literal "all" expands to buff ids 1 through 9; otherwise the column is
            // pipe-separated ints, e.g. "2|5" gives [2, 5].
            if (string.Compare(Data.buff_immune, "all") == 0)//免疫者为All
            {
                for (int j = 1; j <= 9; j++)
                {
                    BuffImmuneList.Add(j);
                }
            }
            else
            {
                string[] splip = Data.buff_immune.Split('|');
                for (int j = 0; j < splip.Length; j++)
                {
                    BuffImmuneList.Add(int.Parse(splip[j]));
                }
            }

        }
        #endregion

        #region 陷阱免疫数据读表解析
        TrapImmune = Data.trap_immune == 1;
        #endregion
        #region  属性数据解析
        Props = new Dictionary<PropType, float>();

        //获取属性名称
        var names = System.Enum.GetNames(typeof(PropType));
        // Reads a column named after each PropType member; values approximately equal to -1 or 0
        // are treated as empty and left out of Props.
        for (int i = 0; i < names.Length; i++)
        {
            float value = CSV.equip.Instance().getfloatById(_id, names[i]);
            if (!Mathf.Approximately(value, -1) && !Mathf.Approximately(value, 0))//此栏有值.
                Props.AddOrSet((PropType)System.Enum.Parse(typeof(PropType), names[i]), value);
        }
        #endregion
        #region 材料数据解析
        // Expects exactly three pipe-separated ints in order Id, SubNum, TotalNum, e.g.
        // "101|2|10".
        if (GameUtils.CsvFieldNotEmpty(Data.material_info, false))
        {
            Material = new MaterialInfo();
            string[] splip = Data.material_info.Split('|');
            Material.Id = int.Parse(splip[0]);
            Material.SubNum = int.Parse(splip[1]);
            Material.TotalNum = int.Parse(splip[2]);
        }
        #endregion
        #region 额外属性数据解析

        ExtraPropType = WeaponType.None;
        // The first token is the weapon type and every later token is a Name/value pair where Name
        // must be a PropType member, e.g. "1|Name/0.5" yields one prop of value 0.5; an unknown
        // name makes Enum.Parse throw.
        if (GameUtils.CsvFieldNotEmpty(Data.equipBundle, false))
        {
            ExtraProps = new List<EquipBundleProp>();
            string[] splip = Data.equipBundle.Split('|');
            ExtraPropType = (WeaponType)int.Parse(splip[0]);
            for (int j = 1; j < splip.Length; j++)
            {
                string[] splip2 = splip[j].Split('/');
                var item = new EquipBundleProp();
                item.PropType = (int)((PropType)System.Enum.Parse(typeof(PropType), splip2[0]));
                item.PropValue = float.Parse(splip2[1], System.Globalization.CultureInfo.InvariantCulture);
                ExtraProps.Add(item);
            }
        }
        #endregion
    }

    public struct EquipBundleProp
    {
        public int PropType;
        public float PropValue;
    }
    public struct MaterialInfo
    {
        public int Id;
        public int SubNum;
        public int TotalNum;
    }
    #endregion
}
