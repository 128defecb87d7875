using System;
using System.Collections.Generic;
using System.IO;
using CytoDetectViewer.core.model;

namespace CytoDetectViewer.common
{
    /// <summary>
    /// Folders of the program and the cell-name state shared by the viewer, its dialogs and the
    /// annotations.
    /// </summary>
    public static class Globals
    {
        public static readonly string AppDataFolder = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "CytoDetectViewer");

        public static readonly string AppLicenseFolder = Path.Combine(AppDataFolder, "License");

        public static readonly string AppModelParameterFolder = Path.Combine(AppDataFolder, "ModelParameter");

        public static readonly string AppCellNameFolder = Path.Combine(AppDataFolder, "CellName");

        /// <summary>
        /// The organ of the image shown; it picks the cell-name list.
        /// </summary>
        public static string OrganName = string.Empty;

        public static Annotation.CytoEncoding CytoEncoding = Annotation.CytoEncoding.Mixed;

        public static Dictionary<string, CellNameDataList> OrganToCellNameList = new Dictionary<string, CellNameDataList>();

        /// <summary>
        /// Returns the organ's list, storing a new empty one when the organ has none, so callers
        /// can add to it and save it. A null organ (an empty organ file) is the empty name.
        /// </summary>
        public static CellNameDataList GetOrganToCellNameList(string organName)
        {
            organName = organName ?? string.Empty;
            CellNameDataList list;
            if (!OrganToCellNameList.TryGetValue(organName, out list))
            {
                list = new CellNameDataList();
                OrganToCellNameList.Add(organName, list);
            }
            return list;
        }
    }
}
