/*
 * Holds the analysis models and derives from them the choices for three linked combo boxes: organ,
 * stain and analysis-device (Ide) names. The GetAnalyzeModelInSame* helpers each copy the items of
 * a given list whose one name equals a key. ExecuteFilter chains those helpers over the items with
 * IdeCheck set to rebuild three string lists kept in shared fields. The Get*CmbItems methods hand
 * out those same field instances, so callers bound to them see every rebuild through
 * collection-change notifications. The other queries scan this collection directly and return new
 * collections, leaving it unchanged.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace CytoDetectViewer.core.model
{
    /// <summary>
    /// 解析モデルのリスト
    /// </summary>
    public class AnalyzeModelList : ObservableCollection<AnalyzeModel>
    {
        /// <summary>
        /// Scans targetList, not this collection, and copies each item whose IdeName equals keyName
        /// using case-sensitive ordinal string equality, keeping input order. An empty targetList
        /// gives an empty result, and a null keyName matches only items whose name is null.
        /// </summary>
        public ObservableCollection<AnalyzeModel> GetAnalyzeModelInSameIde(string keyName, ObservableCollection<AnalyzeModel> targetList)
        {
            ObservableCollection<AnalyzeModel> ret = new ObservableCollection<AnalyzeModel>();
            foreach(AnalyzeModel data in targetList)
            {
                if (data.IdeName == keyName)
                {
                    ret.Add(data);
                }
            }
            return ret;
        }

        /// <summary>
        /// Same scan as the Ide filter but on OrganName; ExecuteFilter passes its result on to the
        /// stain or Ide filter to narrow the set step by step.
        /// </summary>
        public ObservableCollection<AnalyzeModel> GetAnalyzeModelInSameOrgan(string keyName, ObservableCollection<AnalyzeModel> targetList)
        {
            ObservableCollection<AnalyzeModel> ret = new ObservableCollection<AnalyzeModel>();
            foreach (AnalyzeModel data in targetList)
            {
                if (data.OrganName == keyName)
                {
                    ret.Add(data);
                }
            }
            return ret;
        }

        /// <summary>
        /// Same scan on StainName; ExecuteFilter uses it either alone or after the organ filter.
        /// </summary>
        public ObservableCollection<AnalyzeModel> GetAnalyzeModelInSameStain(string keyName, ObservableCollection<AnalyzeModel> targetList)
        {
            ObservableCollection<AnalyzeModel> ret = new ObservableCollection<AnalyzeModel>();
            foreach(AnalyzeModel data in targetList)
            {
                if (data.StainName == keyName)
                {
                    ret.Add(data);
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns, from this collection, one item per distinct stain among those with the given
        /// organ; the first item met for each StainName wins. Example: items (Liver, HE), (Liver,
        /// HE), (Liver, PAS), (Lung, HE) with key Liver give the first (Liver, HE) and (Liver,
        /// PAS).
        /// </summary>
        public ObservableCollection<AnalyzeModel> GetSameStainAnalyzeModel(string organNameKey)
        {
            ObservableCollection<AnalyzeModel> ret = new ObservableCollection<AnalyzeModel>();
            List<String> strList = new List<string>();
            foreach(AnalyzeModel data in this)
            {
                if (data.OrganName == organNameKey)
                {
                    // strList records the stain names already taken, so a later item with the same
                    // stain is skipped.
                    if (!strList.Contains(data.StainName))
                    {
                        ret.Add(data);
                        strList.Add(data.StainName);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Copies the items of this collection that match both names, in collection order, with no
        /// deduplication, so several items may share the pair.
        /// </summary>
        public ObservableCollection<AnalyzeModel> GetAnalyzeModelInOrganAndStain(string organName, string stainName)
        {
            ObservableCollection<AnalyzeModel> ret = new ObservableCollection<AnalyzeModel>();
            foreach(AnalyzeModel data in this)
            {
                if (data.OrganName == organName && data.StainName == stainName)
                {
                    ret.Add(data);
                }
            }
            return ret;
        }

        /// <summary>
        /// Keeps the first item seen for each distinct OrganName, in collection order. For example,
        /// (Liver, HE), (Liver, PAS), (Lung, HE) give the first Liver item and the Lung item.
        /// </summary>
        public ObservableCollection<AnalyzeModel> GetOnlyOrganList()
        {
            ObservableCollection<AnalyzeModel> ret = new ObservableCollection<AnalyzeModel>();
            List<String> organNameList = new List<String>();
            foreach(AnalyzeModel data in this)
            {
                if (!organNameList.Contains(data.OrganName))
                {
                    organNameList.Add(data.OrganName);
                    ret.Add(data);
                }
            }

            return ret;
        }
        /// <summary>
        /// Returns the items whose IdeCheck is true; ExecuteFilter builds every choice list only
        /// from these, so an item with IdeCheck false never contributes a name.
        /// </summary>
        public ObservableCollection<AnalyzeModel> GetActiveList()
        {
            ObservableCollection<AnalyzeModel> ret = new ObservableCollection<AnalyzeModel>();
            foreach(var data in this)
            {
                if (data.IdeCheck)
                {
                    ret.Add(data);
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns the field itself, not a copy; ExecuteFilter replaces its contents in place, so a
        /// reference obtained once stays current.
        /// </summary>
        public ObservableCollection<string> GetOrganCmbItems()
        {
            return organList;
        }

        public ObservableCollection<string> GetStainCmbItems()
        {
            return stainList;
        }

        public ObservableCollection<string> GetIdeCmbItems()
        {
            return ideList;
        }

        /// <summary>
        /// Rebuilds organList, stainList and ideList from the active items for the three current
        /// selections, where null or empty means no selection. For a selected field, its list comes
        /// from the items matching the selections ranked above it (organ, then stain, then Ide).
        /// For an unselected field, its list comes from the items matching every other selection.
        /// Each list starts with one empty entry, followed by names in first-seen order without
        /// duplicates.
        /// </summary>
        public void ExecuteFilter(string organName, string stainName, string ideName)
        {
            // This is the set of IdeCheck items that every branch below filters; the model
            // collection itself is never changed here.
            ObservableCollection<AnalyzeModel> configList = GetActiveList();

            // The lists are cleared in place rather than replaced, because callers of the
            // Get*CmbItems methods hold references to these exact instances and would otherwise
            // keep reading stale lists.
            organList.Clear();
            stainList.Clear();
            ideList.Clear();
            // The leading empty entry is the no-selection choice, matching how an empty argument
            // is read as unfiltered. Because Contains sees this entry, an item with an empty name
            // adds no second blank.
            organList.Add(string.Empty);
            stainList.Add(string.Empty);
            ideList.Add(string.Empty);

            if (string.IsNullOrEmpty(organName))
            {
                if (string.IsNullOrEmpty(stainName))
                {
                    if (string.IsNullOrEmpty(ideName))
                    {
                        //組織名、染色名、解析装置名ぜんぶ入ってないので何もフィルタなし
                        foreach (AnalyzeModel data in configList)
                        {
                            if (!organList.Contains(data.OrganName))
                            {
                                organList.Add(data.OrganName);
                            }
                            if (!stainList.Contains(data.StainName))
                            {
                                stainList.Add(data.StainName);
                            }
                            if (!ideList.Contains(data.IdeName))
                            {
                                ideList.Add(data.IdeName);
                            }
                        }
                    }
                    else
                    {
                        //組織名、染色名は入ってないので、解析装置だけでフィルタ
                        foreach (AnalyzeModel data in GetAnalyzeModelInSameIde(ideName, configList))
                        {
                            // Ide-only branch: organ and stain choices narrow to the items on that
                            // device, while the Ide list keeps every active device so another one
                            // stays selectable.
                            if (!stainList.Contains(data.StainName))
                            {
                                stainList.Add(data.StainName);
                            }
                            if (!organList.Contains(data.OrganName))
                            {
                                organList.Add(data.OrganName);
                            }
                        }

                        foreach (AnalyzeModel data in configList)
                        {
                            if (!ideList.Contains(data.IdeName))
                            {
                                ideList.Add(data.IdeName);
                            }
                        }

                    }
                }
                else
                {
                    // Example with active items (Liver, HE, A), (Liver, PAS, B), (Lung, HE, A) and
                    // only stain HE selected: organList becomes ["", Liver, Lung], ideList ["",
                    // A], and stainList ["", HE, PAS].
                    if (string.IsNullOrEmpty(ideName))
                    {
                        //組織名、解析装置名は入ってないので、染色名情報だけでフィルタ
                        foreach (AnalyzeModel data in GetAnalyzeModelInSameStain(stainName, configList))
                        {
                            if (!organList.Contains(data.OrganName))
                            {
                                organList.Add(data.OrganName);
                            }
                            if (!ideList.Contains(data.IdeName))
                            {
                                ideList.Add(data.IdeName);
                            }
                        }

                        foreach (AnalyzeModel data in configList)
                        {
                            if (!stainList.Contains(data.StainName))
                            {
                                stainList.Add(data.StainName);
                            }
                        }
                    }
                    else
                    {
                        //組織名のみ入っていない=→染色名,解析装置であっているものでフィルタ

                        var stainResultList = GetAnalyzeModelInSameStain(stainName, configList);
                        // With stain and device selected, organ choices need both to match, device
                        // choices come from the stain matches alone, and stain choices come from
                        // every active item.
                        foreach (AnalyzeModel data in GetAnalyzeModelInSameIde(ideName, stainResultList))
                        {
                            if (!organList.Contains(data.OrganName))
                            {
                                organList.Add(data.OrganName);
                            }
                        }

                        foreach (AnalyzeModel data in stainResultList)
                        {
                            if (!ideList.Contains(data.IdeName))
                            {
                                ideList.Add(data.IdeName);
                            }
                        }

                        foreach (AnalyzeModel data in configList)
                        {
                            if (!stainList.Contains(data.StainName))
                            {
                                stainList.Add(data.StainName);
                            }
                        }
                    }
                }
            }
            else//organNameあり
            {
                // Example with the same three items and only organ Liver selected: stainList
                // becomes ["", HE, PAS], ideList ["", A, B], and organList ["", Liver, Lung], so
                // the organ box still lists every organ.
                if (string.IsNullOrEmpty(stainName))
                {
                    if (string.IsNullOrEmpty(ideName))
                    {
                        //染色名、解析装置は入っていないので、組織名でフィルタリング
                        foreach (AnalyzeModel data in GetAnalyzeModelInSameOrgan(organName, configList))
                        {
                            if (!stainList.Contains(data.StainName))
                            {
                                stainList.Add(data.StainName);
                            }
                            if (!ideList.Contains(data.IdeName))
                            {
                                ideList.Add(data.IdeName);
                            }
                        }

                        foreach (AnalyzeModel data in configList)
                        {
                            if (!organList.Contains(data.OrganName))
                            {
                                organList.Add(data.OrganName);
                            }
                        }
                    }
                    else
                    {
                        // With organ and device selected, stain choices come from the items
                        // matching both, device choices from the organ matches alone, and organ
                        // choices from every active item.
                        var organResultList = GetAnalyzeModelInSameOrgan(organName, configList);
                        //染色名だけが未入力のためorganと解析装置の情報からフィルタ
                        foreach (AnalyzeModel data in GetAnalyzeModelInSameIde(ideName, organResultList))
                        {
                            if (!stainList.Contains(data.StainName))
                            {
                                stainList.Add(data.StainName);
                            }
                        }

                        foreach (AnalyzeModel data in organResultList)
                        {
                            if (!ideList.Contains(data.IdeName))
                            {
                                ideList.Add(data.IdeName);
                            }
                        }

                        foreach (AnalyzeModel data in configList)
                        {
                            if (!organList.Contains(data.OrganName))
                            {
                                organList.Add(data.OrganName);
                            }
                        }
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(ideName))
                    {
                        //解析装置名のみ未入力のためorganと染色名の情報からフィルタ

                        var organResultList = GetAnalyzeModelInSameOrgan(organName, configList);
                        // With organ and stain selected, device choices come from the items
                        // matching both, stain choices from the organ matches alone, and organ
                        // choices from every active item.
                        foreach(AnalyzeModel data in GetAnalyzeModelInSameStain(stainName, organResultList))
                        {
                            if (!ideList.Contains(data.IdeName))
                            {
                                ideList.Add(data.IdeName);
                            }
                        }

                        foreach(AnalyzeModel data in organResultList)
                        {
                            if (!stainList.Contains(data.StainName))
                            {
                                stainList.Add(data.StainName);
                            }
                        }

                        foreach(AnalyzeModel data in configList)
                        {
                            if (!organList.Contains(data.OrganName))
                            {
                                organList.Add(data.OrganName);
                            }
                        }

                    }
                    else
                    {
                        //解析装置成り、組織名も染色名下どちらも入力済みなので、全てでフィルタ
                        var organResultList = GetAnalyzeModelInSameOrgan(organName, configList);

                        // The Ide list ranks below organ and stain, so ideName narrows none of the
                        // lists here; the three lists come out as in the branch above.
                        foreach (AnalyzeModel data in GetAnalyzeModelInSameStain(stainName, organResultList))
                        {
                            if (!ideList.Contains(data.IdeName))
                            {
                                ideList.Add(data.IdeName);
                            }
                        }

                        foreach(AnalyzeModel data in organResultList)
                        {
                            if (!stainList.Contains(data.StainName))
                            {
                                stainList.Add(data.StainName);
                            }
                        }

                        foreach(AnalyzeModel data in configList)
                        {
                            if (!organList.Contains(data.OrganName))
                            {
                                organList.Add(data.OrganName);
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Appends names to the shared lists without clearing them first and without deduplication,
        /// for items of targetList whose matching check flag is false, and only for fields whose
        /// bool argument is true. For example, organCheck true and two items with OrganCheck false
        /// named Liver add Liver twice.
        /// </summary>
        private void UpdateList(ObservableCollection<AnalyzeModel> targetList, bool organCheck, bool stainCheck, bool ideCheck)
        {
            foreach (AnalyzeModel data in targetList)
            {
                if (organCheck)
                {
                    if (!data.OrganCheck)
                    {
                        organList.Add(data.OrganName);
                    }
                }
                if (stainCheck)
                {
                    if (!data.StainCheck)
                    {
                        stainList.Add(data.StainName);
                    }
                }
                if (ideCheck)
                {
                    if (!data.IdeCheck)
                    {
                        ideList.Add(data.IdeName);
                    }
                }
            }

        }
        /// <summary>
        /// These are the three choice lists shared by ExecuteFilter, UpdateList and the
        /// Get*CmbItems getters; they are created with the object and never reassigned in this
        /// class.
        /// </summary>
        ObservableCollection<string> organList = new ObservableCollection<string>();
        ObservableCollection<string> stainList = new ObservableCollection<string>();
        ObservableCollection<string> ideList = new ObservableCollection<string>();
    }
}
