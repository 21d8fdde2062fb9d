/*
 * Holds named grouping rules, each a name plus three integer levels, and a collection of them
 * together with the name of the currently selected rule. Both have a text form for saving and
 * reloading. A rule is written as name;level1;level2;level3 and a collection as current/rule/rule.
 * DeserializeFromString on either reverses SerializeToString as long as names contain no ';' or
 * '/'. The SetDefaultCollection methods replace the list with fixed presets and select the first
 * one.
 */
using System.Collections.Generic;
using System.Linq;

namespace Zaltarix.SAE_J1939_Controls
{
    public class GroupRule
    {
        /// <summary>
        /// A level is 0 when it was never set, or when its stored field is missing or is not an
        /// integer.
        /// </summary>
        private int _zero_level; public int Level_1 { get => _zero_level; set => _zero_level = value; }
        private int _first_level; public int Level_2 { get => _first_level; set => _first_level = value; }
        private int _second_level; public int Level_3 { get => _second_level; set => _second_level = value; }

        private string _name = "منطقه";
        public string Name { get => _name; set => _name = value; }


        public GroupRule() { }

        /// <summary>
        /// A rule named R with levels 0, 1 and 3 gives "R;0;1;3".
        /// </summary>
        public string SerializeToString()
        {
            return Name + ";" + Level_1.ToString() + ";" + Level_2.ToString() + ";" + Level_3.ToString();
        }

        /// <summary>
        /// Split always returns at least one element, so the name is always set. Fields beyond the
        /// fourth are ignored, and each level is parsed on its own: "R;x;2" gives levels 0, 2 and
        /// 0.
        /// </summary>
        public static GroupRule DeserializeFromString(string data)
        {
            GroupRule gr = new GroupRule();
            string[] values = data.Split(';');
            int level = 0;

            gr.Name = values[0];

            if (values.Length > 1)
            {
                if (int.TryParse(values[1], out level))
                    gr.Level_1 = level;
            }

            if (values.Length > 2)
            {
                if (int.TryParse(values[2], out level))
                    gr.Level_2 = level;
            }

            if (values.Length > 3)
            {
                if (int.TryParse(values[3], out level))
                    gr.Level_3 = level;
            }
            return gr;
        }
    }

    public class GroupRulesCollections
    {
        private List<GroupRule> _lst_gr = new();
        public List<GroupRule> GroupItemList
        {
            get { return _lst_gr; }
            set { _lst_gr = value; }
        }

        /// <summary>
        /// Returns the first rule with this exact, case-sensitive name. With no match it returns
        /// null, even though the type is non-nullable.
        /// </summary>
        public GroupRule this[string name]
        {
            get
            {
                return GroupItemList.FirstOrDefault(delegate (GroupRule rule)
                {
                    return rule.Name == name;
                })!;
            }
        }

        /// <summary>
        /// This value is not checked against GroupItemList, so it may name a rule that is absent,
        /// and the indexer then yields null.
        /// </summary>
        private string current_item;
        public string CurrentItem { get => current_item; set => current_item = value; }

        /// <summary>
        /// With current R and rules R;0;1;3 and S;2;2;2, the result is "R/R;0;1;3/S;2;2;2". An
        /// empty list gives "R/".
        /// </summary>
        public string SerializeToString()
        {
            string data = CurrentItem + "/";
            for (int i = 0; i < GroupItemList.Count; i++)
            {
                data += GroupItemList[i].SerializeToString();

                if (i < GroupItemList.Count - 1)
                    data += "/";
            }
            return data;
        }

        /// <summary>
        /// A null or empty string returns before Clear and keeps the existing rules and selection;
        /// any other input replaces both.
        /// </summary>
        public void DeserializeFromString(string data)
        {
            if (string.IsNullOrEmpty(data))
                return;

            GroupItemList.Clear();
            string[] parts = data.Split('/');

            if (parts.Length > 0)
            {
                CurrentItem = parts[0];
            }

            // Element 0 is the current name, so rules start at index 1. An empty element (an empty
            // list is written as the name and a '/') holds no rule.
            for (int i = 1; i < parts.Length; i++)
            {
                GroupRule? rule = GroupRule.DeserializeFromString(parts[i]);
                // GroupRule.DeserializeFromString never returns null, so only the length test
                // filters anything.
                if (rule != null && parts[i].Length > 0)
                    GroupItemList.Add(rule);
            }
            CurrentItem = parts[0];
        }

        /// <summary>
        /// Replaces any existing rules with five presets whose highest level value is 3, and resets
        /// the selection to the first preset.
        /// </summary>
        public void SetDefaultCollection_SPN()
        {
            GroupItemList.Clear();
            GroupRule rule = new() { Name = "همه", Level_1 = 3, Level_2 = 3, Level_3 = 3 };
            GroupItemList.Add(rule);

            rule = new() { Name = "منبع", Level_1 = 0, Level_2 = 3, Level_3 = 3 };
            GroupItemList.Add(rule);

            rule = new() { Name = "مقصد", Level_1 = 0, Level_2 = 1, Level_3 = 3 };
            GroupItemList.Add(rule);

            rule = new() { Name = "منبع-مقصد", Level_1 = 1, Level_2 = 0, Level_3 = 3 };
            GroupItemList.Add(rule);

            rule = new() { Name = "خطا", Level_1 = 0, Level_2 = 1, Level_3 = 2 };
            GroupItemList.Add(rule);

            CurrentItem = GroupItemList[0].Name;
        }

        /// <summary>
        /// Follows the SPN presets' pattern but has three rules, and its highest level value is 2.
        /// </summary>
        public void SetDefaultCollection_PGN()
        {
            GroupItemList.Clear();
            GroupRule rule = new() { Name = "همه", Level_1 = 2, Level_2 = 2, Level_3 = 2 };
            GroupItemList.Add(rule);

            rule = new() { Name = "منبع", Level_1 = 0, Level_2 = 2, Level_3 = 2 };
            GroupItemList.Add(rule);

            rule = new() { Name = "مقصد", Level_1 = 0, Level_2 = 1, Level_3 = 2 };
            GroupItemList.Add(rule);

            CurrentItem = GroupItemList[0].Name;
        }
        /// <summary>
        /// Differs from the PGN presets only in the third rule's name.
        /// </summary>
        public void SetDefaultCollection_DM()
        {
            GroupItemList.Clear();
            GroupRule rule = new() { Name = "همه", Level_1 = 2, Level_2 = 2, Level_3 = 2 };
            GroupItemList.Add(rule);

            rule = new() { Name = "منبع", Level_1 = 0, Level_2 = 2, Level_3 = 2 };
            GroupItemList.Add(rule);

            rule = new() { Name = "نوع", Level_1 = 0, Level_2 = 1, Level_3 = 2 };
            GroupItemList.Add(rule);

            CurrentItem = GroupItemList[0].Name;
        }
    }
}
