/*
 * Reads departments through DepartmentDac and resolves each one's display Name from five language
 * columns, using the language of the user captured when the object is constructed. Every read
 * applies the same rule: the column for that language is used unless it is blank, in which case
 * Korean falls back to Name_EN and every other language to Name. Unknown codes are treated like
 * EN. GetDepartments either returns a flat list or builds a tree from the same flat query by
 * starting at ParentNo 0 and recursing through AddChildDepartments. Writes forward their arguments
 * to DepartmentDac and return its result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using WelmeVex.Platform.Authentication;
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Configuration;
using WelmeVex.Platform.Organization.DataAccess;
using WelmeVex.Platform.Organization.DataModel;

namespace WelmeVex.Platform.Organization.Business
{
    public class DepartmentBiz : BaseBiz
    {
        /// <summary>
        /// Evaluated once when the instance is created, so every method of this instance uses that
        /// user's LanguageCode even if the current user changes later.
        /// </summary>
        private UserInfoHelper mUserInfoHelper = UserInfoHelper.GetCurrent();
        private DepartmentDac mDepartmentDac = new DepartmentDac();
        /// <summary>
        /// Maps each row the DAC returns for the given ModDate to a Department with its localized
        /// Name; ChildDepartments is not filled here.
        /// </summary>
        public List<Department> GetDepartments_Mod(DateTime ModDate)
        {
            DataTable dt = mDepartmentDac.GetDepartments_Mod(ModDate);
            List<Department> listOfDepartment = new List<Department>();
            string Name = "";
            string Name_EN = "";
            string Name_CH = "";
            string Name_JP = "";
            string Name_VN = "";
            string Name2 = "";
            int DepartNo = 0;
            foreach (DataRow dr in dt.Rows)
            {
                DepartNo = (int)dr["DepartNo"];
                Name = (string)dr["Name"];
                Name_EN = (string)dr["Name_EN"];
                Name_CH = (string)dr["Name_CH"];
                Name_JP = (string)dr["Name_JP"];
                Name_VN = (string)dr["Name_VN"];

                // Example: with LanguageCode "CH", Name_CH "" and Name "Sales", the display Name
                // is "Sales". A code such as "DE" matches no branch and takes Name_EN, then Name.
                if (mUserInfoHelper.LanguageCode == "KO")
                {
                    Name2 = Name;
                    if (string.IsNullOrWhiteSpace(Name2))
                        Name2 = Name_EN;
                }
                else if (mUserInfoHelper.LanguageCode == "EN")
                {
                    Name2 = Name_EN;
                    if (string.IsNullOrWhiteSpace(Name2))
                        Name2 = Name;
                }
                else if (mUserInfoHelper.LanguageCode == "CH")
                {
                    Name2 = Name_CH;
                    if (string.IsNullOrWhiteSpace(Name2))
                        Name2 = Name;
                }
                else if (mUserInfoHelper.LanguageCode == "JP")
                {
                    Name2 = Name_JP;
                    if (string.IsNullOrWhiteSpace(Name2))
                        Name2 = Name;
                }
                else if (mUserInfoHelper.LanguageCode == "VN")
                {
                    Name2 = Name_VN;
                    if (string.IsNullOrWhiteSpace(Name2))
                        Name2 = Name;
                }
                else
                {
                    Name2 = Name_EN;
                    if (string.IsNullOrWhiteSpace(Name2))
                        Name2 = Name;
                }

                // Name_Default keeps the raw Name column, which InsertDepartment sends as the base
                // name; Name holds only the display choice.
                listOfDepartment.Add(new Department
                {
                    DepartNo = DepartNo,
                    ModUserNo = (int)dr["ModUserNo"],
                    ModDate = (DateTime)dr["ModDate"],
                    ParentNo = (int)dr["ParentNo"],
                    Name_Default = Name,
                    Name_EN = Name_EN,
                    Name_CH = Name_CH,
                    Name_JP = Name_JP,
                    Name_VN = Name_VN,
                    Name = Name2,
                    ShortName = (string)dr["ShortName"],
                    SortNo = (int)dr["SortNo"],
                    Enabled = (bool)dr["Enabled"]
                });
            }
            // Returns a shallow copy: a new list holding the same Department objects.
            return new List<Department>(listOfDepartment);
        }
        /// <summary>
        /// isOneLevel returns every queried department as a flat list in query order, without
        /// ChildDepartments; otherwise the same data is shaped into a tree. alsoDisabled is
        /// forwarded to the query unchanged.
        /// </summary>
        public List<Department> GetDepartments(bool isOneLevel = false, bool alsoDisabled = false)
        {
            List<Department> listOfDepartment = new List<Department>();
            // One query feeds both modes; the tree is built in memory from this flat set rather
            // than by querying each level.
            IEnumerable<Department> rootDepartments = mDepartmentDac.Dapper_GetDepartments(alsoDisabled);
            string Name = "";
            string Name_EN = "";
            string Name_CH = "";
            string Name_JP = "";
            string Name_VN = "";
            string Name2 = "";
            if (isOneLevel)
            {
                foreach (Department department in rootDepartments)
                {
                    Name = department.Name;
                    Name_EN = department.Name_EN;
                    Name_CH = department.Name_CH;
                    Name_JP = department.Name_JP;
                    Name_VN = department.Name_VN;

                    if (mUserInfoHelper.LanguageCode == "KO")
                    {
                        Name2 = Name;
                        if (string.IsNullOrWhiteSpace(Name2))
                            Name2 = Name_EN;
                    }
                    else if (mUserInfoHelper.LanguageCode == "EN")
                    {
                        Name2 = Name_EN;
                        if (string.IsNullOrWhiteSpace(Name2))
                            Name2 = Name;
                    }
                    else if (mUserInfoHelper.LanguageCode == "CH")
                    {
                        Name2 = Name_CH;
                        if (string.IsNullOrWhiteSpace(Name2))
                            Name2 = Name;
                    }
                    else if (mUserInfoHelper.LanguageCode == "JP")
                    {
                        Name2 = Name_JP;
                        if (string.IsNullOrWhiteSpace(Name2))
                            Name2 = Name;
                    }
                    else if (mUserInfoHelper.LanguageCode == "VN")
                    {
                        Name2 = Name_VN;
                        if (string.IsNullOrWhiteSpace(Name2))
                            Name2 = Name;
                    }
                    else
                    {
                        Name2 = Name_EN;
                        if (string.IsNullOrWhiteSpace(Name2))
                            Name2 = Name;
                    }

                    // The queried objects are copied into new Department objects carrying the
                    // localized Name, so the query results themselves are left unchanged.
                    listOfDepartment.Add(new Department
                    {
                        DepartNo = department.DepartNo,
                        ModUserNo = department.ModUserNo,
                        ModDate = department.ModDate,
                        ParentNo = department.ParentNo,
                        Name_Default = Name,
                        Name_EN = Name_EN,
                        Name_CH = Name_CH,
                        Name_JP = Name_JP,
                        Name_VN = Name_VN,
                        Name = Name2,
                        ShortName = department.ShortName,
                        SortNo = department.SortNo,
                        Enabled = department.Enabled
                    });
                }
                return new List<Department>(listOfDepartment);
            }
            else
            {
                // Only departments with ParentNo 0 become roots. A department whose chain of
                // parents never reaches 0, such as two departments naming each other as parent, is
                // left out of the tree.
                IEnumerable<Department> tempDepartments = rootDepartments.Where(d => d.ParentNo == 0);

                int DepartNo = 0;
                foreach (Department department in tempDepartments)
                {
                    DepartNo = department.DepartNo;
                    Name = department.Name;
                    Name_EN = department.Name_EN;
                    Name_CH = department.Name_CH;
                    Name_JP = department.Name_JP;
                    Name_VN = department.Name_VN;

                    if (mUserInfoHelper.LanguageCode == "KO")
                    {
                        Name2 = Name;
                        if (string.IsNullOrWhiteSpace(Name2))
                            Name2 = Name_EN;
                    }
                    else if (mUserInfoHelper.LanguageCode == "EN")
                    {
                        Name2 = Name_EN;
                        if (string.IsNullOrWhiteSpace(Name2))
                            Name2 = Name;
                    }
                    else if (mUserInfoHelper.LanguageCode == "CH")
                    {
                        Name2 = Name_CH;
                        if (string.IsNullOrWhiteSpace(Name2))
                            Name2 = Name;
                    }
                    else if (mUserInfoHelper.LanguageCode == "JP")
                    {
                        Name2 = Name_JP;
                        if (string.IsNullOrWhiteSpace(Name2))
                            Name2 = Name;
                    }
                    else if (mUserInfoHelper.LanguageCode == "VN")
                    {
                        Name2 = Name_VN;
                        if (string.IsNullOrWhiteSpace(Name2))
                            Name2 = Name;
                    }
                    else
                    {
                        Name2 = Name_EN;
                        if (string.IsNullOrWhiteSpace(Name2))
                            Name2 = Name;
                    }

                    // Each root's ChildDepartments is built recursively from the same flat set.
                    listOfDepartment.Add(new Department
                    {
                        DepartNo = DepartNo,
                        ModUserNo = department.ModUserNo,
                        ModDate = department.ModDate,
                        ParentNo = department.ParentNo,
                        Name_Default = Name,
                        Name_EN = Name_EN,
                        Name_CH = Name_CH,
                        Name_JP = Name_JP,
                        Name_VN = Name_VN,
                        Name = Name2,
                        ShortName = department.ShortName,
                        SortNo = department.SortNo,
                        Enabled = department.Enabled,
                        ChildDepartments = AddChildDepartments(rootDepartments, DepartNo)
                    });
                }
                return listOfDepartment;
            }
        }

        /// <summary>
        /// Returns the departments whose ParentNo equals parentNo, each with its own
        /// ChildDepartments filled by recursing on its DepartNo; a leaf gets an empty list. Each
        /// call filters the whole flat set, so building the tree scans it once per department. No
        /// department reachable in the tree may have DepartNo 0, because its children would be
        /// looked up as ParentNo 0, the roots, and the recursion would not end.
        /// </summary>
        private List<Department> AddChildDepartments(IEnumerable<Department> erDepartments, int parentNo)
        {
            IEnumerable<Department> tempDepartments = erDepartments.Where(d => d.ParentNo == parentNo);
            List<Department> listOfDepartment = new List<Department>();

            int DepartNo = 0;
            string Name ="";
            string Name_EN = "";
            string Name_CH = "";
            string Name_JP = "";
            string Name_VN = "";
            string Name2 = "";
            foreach (Department department in tempDepartments)
            {
                DepartNo = department.DepartNo;
                Name = department.Name;
                Name_EN = department.Name_EN;
                Name_CH = department.Name_CH;
                Name_JP = department.Name_JP;
                Name_VN = department.Name_VN;

                if (mUserInfoHelper.LanguageCode == "KO")
                {
                    Name2 = Name;
                    if (string.IsNullOrWhiteSpace(Name2))
                        Name2 = Name_EN;
                }
                else if (mUserInfoHelper.LanguageCode == "EN")
                {
                    Name2 = Name_EN;
                    if (string.IsNullOrWhiteSpace(Name2))
                        Name2 = Name;
                }
                else if (mUserInfoHelper.LanguageCode == "CH")
                {
                    Name2 = Name_CH;
                    if (string.IsNullOrWhiteSpace(Name2))
                        Name2 = Name;
                }
                else if (mUserInfoHelper.LanguageCode == "JP")
                {
                    Name2 = Name_JP;
                    if (string.IsNullOrWhiteSpace(Name2))
                        Name2 = Name;
                }
                else if (mUserInfoHelper.LanguageCode == "VN")
                {
                    Name2 = Name_VN;
                    if (string.IsNullOrWhiteSpace(Name2))
                        Name2 = Name;
                }
                else
                {
                    Name2 = Name_EN;
                    if (string.IsNullOrWhiteSpace(Name2))
                        Name2 = Name;
                }


                listOfDepartment.Add(new Department
                {
                    DepartNo = DepartNo,
                    ModUserNo = department.ModUserNo,
                    ModDate = department.ModDate,
                    ParentNo = department.ParentNo,
                    Name_Default = Name,
                    Name_EN = Name_EN,
                    Name_CH = Name_CH,
                    Name_JP = Name_JP,
                    Name_VN = Name_VN,
                    Name = Name2,
                    ShortName = department.ShortName,
                    SortNo = department.SortNo,
                    Enabled = department.Enabled,
                    ChildDepartments = AddChildDepartments(erDepartments, DepartNo)
                });
            }

            return listOfDepartment;
        }

        /// <summary>
        /// Returns null when the DAC finds no row. EN has no branch of its own here; it falls to
        /// the final else, which gives the same result as in the other methods.
        /// </summary>
        public Department GetDepartment(int departNo)
        {
            DataRow dr = mDepartmentDac.GetDepartment(departNo);
            if (dr == null)
                return null;

            string Name = (string)dr["Name"];
            string Name_EN = (string)dr["Name_EN"];
            string Name2 = "";
            string Name_CH = (string)dr["Name_CH"];
            string Name_JP = (string)dr["Name_JP"];
            string Name_VN = (string)dr["Name_VN"];

            if (mUserInfoHelper.LanguageCode == "KO")
            {
                Name2 = Name;
                if (string.IsNullOrWhiteSpace(Name2))
                    Name2 = Name_EN;
            }
            else if (mUserInfoHelper.LanguageCode == "CH")
            {
                Name2 = Name_CH;
                if (string.IsNullOrWhiteSpace(Name2))
                    Name2 = Name;
            }
            else if (mUserInfoHelper.LanguageCode == "JP")
            {
                Name2 = Name_JP;
                if (string.IsNullOrWhiteSpace(Name2))
                    Name2 = Name;
            }
            else if (mUserInfoHelper.LanguageCode == "VN")
            {
                Name2 = Name_VN;
                if (string.IsNullOrWhiteSpace(Name2))
                    Name2 = Name;
            }
            else
            {
                Name2 = Name_EN;
                if (string.IsNullOrWhiteSpace(Name2))
                    Name2 = Name;
            }

            // Only this one configured company value reads the SenderName column; every other
            // configuration gets an empty SenderName and never touches that column.
            if (AppSettings.Company == "minetra")
            {
                return new Department
                {
                    DepartNo = (int)dr["DepartNo"],
                    ModUserNo = (int)dr["ModUserNo"],
                    ModDate = (DateTime)dr["ModDate"],
                    ParentNo = (int)dr["ParentNo"],
                    Name_Default = Name,
                    Name_EN = Name_EN,
                    Name_CH = Name_CH,
                    Name_JP = Name_JP,
                    Name_VN = Name_VN,
                    Name = Name2,
                    ShortName = (string)dr["ShortName"],
                    SenderName = (string)dr["SenderName"],
                    SortNo = (int)dr["SortNo"],
                    Enabled = (bool)dr["Enabled"]
                };
            }

            return new Department
            {
                DepartNo = (int)dr["DepartNo"],
                ModUserNo = (int)dr["ModUserNo"],
                ModDate = (DateTime)dr["ModDate"],
                ParentNo = (int)dr["ParentNo"],
                Name_Default = Name,
                Name_EN = Name_EN,
                Name_CH = Name_CH,
                Name_JP = Name_JP,
                Name_VN = Name_VN,
                Name = Name2,
                ShortName = (string)dr["ShortName"],
                SenderName = "",
                SortNo = (int)dr["SortNo"],
                Enabled = (bool)dr["Enabled"]
            };
        }
        /// <summary>
        /// Returns placeholders carrying only DepartNo for each row; names, parent and all other
        /// fields keep their defaults.
        /// </summary>
        public List<Department> Organization_GetDepartmentsByUser(int userno)
        {
            DataTable dt = mDepartmentDac.Organization_GetDepartmentsByUser(userno);
            List<Department> listOfDepartment = new List<Department>();


            foreach (DataRow dr in dt.Rows)
            {
                listOfDepartment.Add(new Department
                {
                    DepartNo = (int)dr["DepartNo"]
                });

            }

            return new List<Department>(listOfDepartment);
        }


        /// <summary>
        /// Only Name_Default and Name_EN are stored at insert, so Name_CH, Name_JP and Name_VN have
        /// to be set afterwards through UpdateDepartment_Names or the single-name setters.
        /// Name_Default is sent rather than Name because Name on a department read by this class is
        /// the localized display text.
        /// </summary>
        public int InsertDepartment(Department department)
        {
            return mDepartmentDac.InsertDepartment(department.ModUserNo, department.ModDate, department.ParentNo, department.Name_Default, department.Name_EN, department.ShortName, department.Enabled);
        }
        /// <summary>
        /// The update methods from here on pass their arguments unchanged to DepartmentDac and
        /// return its bool result; none of them changes any in-memory Department object.
        /// </summary>
        public bool UpdateDepartment_Enabled(int departNo, int modUserNo, DateTime modDate, bool enabled)
        {
            return mDepartmentDac.UpdateDepartment_Enabled(departNo, modUserNo, modDate, enabled);
        }
        /// <summary>
        /// Writes every name column plus SenderName in one call, unlike the single-column setters
        /// below.
        /// </summary>
        public bool UpdateDepartment_Names(int departNo, int modUserNo, DateTime modDate, string name, string name_EN, string shortName, string name_CH, string name_JP, string name_VN, string SenderName)
        {
            return mDepartmentDac.UpdateDepartment_Names(departNo, modUserNo, modDate, name, name_EN, shortName, name_CH, name_JP, name_VN, SenderName);
        }
        public bool UpdateDepartment_Name(int departNo, int modUserNo, DateTime modDate, string name)
        {
            return mDepartmentDac.UpdateDepartment_Name(departNo, modUserNo, modDate, name);
        }
        public bool UpdateDepartment_Name_EN(int departNo, int modUserNo, DateTime modDate, string name_EN)
        {
            return mDepartmentDac.UpdateDepartment_Name_EN(departNo, modUserNo, modDate, name_EN);
        }
        public bool UpdateDepartment_Name_VN(int departNo, int modUserNo, DateTime modDate, string name_VN)
        {
            return mDepartmentDac.UpdateDepartment_Name_VN(departNo, modUserNo, modDate, name_VN);
        }
        public bool UpdateDepartment_Name_CH(int departNo, int modUserNo, DateTime modDate, string name_CH)
        {
            return mDepartmentDac.UpdateDepartment_Name_CH(departNo, modUserNo, modDate, name_CH);
        }
        public bool UpdateDepartment_Name_JP(int departNo, int modUserNo, DateTime modDate, string name_JP)
        {
            return mDepartmentDac.UpdateDepartment_Name_JP(departNo, modUserNo, modDate, name_JP);
        }
        public bool UpdateDepartment_ShortName(int departNo, int modUserNo, DateTime modDate, string shortName)
        {
            return mDepartmentDac.UpdateDepartment_ShortName(departNo, modUserNo, modDate, shortName);
        }
        /// <summary>
        /// Moving a department under one of its own descendants leaves its parent chain never
        /// reaching 0, so GetDepartments would then drop it and its subtree from the tree.
        /// </summary>
        public bool UpdateDepartment_ParentNo(int departNo, int modUserNo, DateTime modDate, int parentNo)
        {
            return mDepartmentDac.UpdateDepartment_ParentNo(departNo, modUserNo, modDate, parentNo);
        }
        public bool UpdateDepartment_SortNo(int departNo, int modUserNo, DateTime modDate, int sortNo)
        {
            return mDepartmentDac.UpdateDepartment_SortNo(departNo, modUserNo, modDate, sortNo);
        }

    }
}
