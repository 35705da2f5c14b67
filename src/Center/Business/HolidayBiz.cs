/*
 * Turns holiday tables from HolidayDac into HolidayGroup, Holiday and membership models, passes
 * writes through to the same DAC, and renders a user's holidays as line-based text. Group members
 * arrive as a two-table DataSet and are named in the current user's language, falling back to the
 * other name when one is blank. Holiday rows map field for field, with GroupNo taken from the
 * argument rather than the row. The text export first resolves the user's group number, then
 * formats every holiday of that group by its type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using WelmeVex.Platform.Authentication;
using WelmeVex.Platform.Center.DataAccess;
using WelmeVex.Platform.Center.DataModel;

namespace WelmeVex.Platform.Center.Business
{
    public class HolidayBiz
    {
        #region HolidayGroup

        /// <summary>
        /// Single DAC shared by every method of this instance.
        /// </summary>
        HolidayDac mHolidayDac = new HolidayDac();

        public List<HolidayGroup> GetHolidayGroups()
        {
            // Each column must hold exactly the cast type; a DBNull, such as a missing Title,
            // makes the cast throw InvalidCastException. An empty table gives an empty list.
            var dataTable = mHolidayDac.GetHolidayGroups();
            var list = new List<HolidayGroup>();

            foreach (DataRow row in dataTable.Rows)
            {
                list.Add(new HolidayGroup()
                {
                    GroupNo = (int)row["GroupNo"],
                    ModUserNo = (int)row["ModUserNo"],
                    ModDate = (DateTime)row["ModDate"],
                    Title = (string)row["Title"]
                });
            }

            return list;
        }

        /// <summary>
        /// The argument's GroupNo is not sent, and the int result is returned as the DAC gives it.
        /// </summary>
        public int InsertHolidayGroup(HolidayGroup holidayGroup)
        {
            return mHolidayDac.InsertHolidayGroup(holidayGroup.ModUserNo, holidayGroup.ModDate, holidayGroup.Title);
        }

        public bool UpdateHolidayGroup_Title(HolidayGroup holidayGroup)
        {
            // Only Title and the modification user and date change, matched by GroupNo.
            return mHolidayDac.UpdateHolidayGroup_Title(holidayGroup.GroupNo, holidayGroup.ModUserNo, holidayGroup.ModDate, holidayGroup.Title);
        }

        public bool DeleteHolidayGroup(int groupNo)
        {
            return mHolidayDac.DeleteHolidayGroup(groupNo);
        }

        #endregion

        #region HolidayGroupOf...

        public object[] GetUsersAndDepartmentsOfHolidayGroup(int groupNo)
        {
            // The DataSet must hold the users table at index 0 and the departments table at index
            // 1; with fewer tables, Tables[1] throws.
            var dataSet = mHolidayDac.GetUsersAndDepartmentsOfHolidayGroup(groupNo);
            var userTable = dataSet.Tables[0];
            var departmentTable = dataSet.Tables[1];

            // LanguageCode is read from this helper for every row of both tables.
            var userInfoHelper = new UserInfoHelper();
            var listUsers = new List<HolidayGroupOfUser>();
            var listDepartments = new List<HolidayGroupOfDepartment>();

            foreach (DataRow row in userTable.Rows)
            {
                string name = (string)row["Name"];
                string nameEN = (string)row["Name_EN"];
                string userName = "";
                // With LanguageCode "KO" the Name column wins and Name_EN is the fallback; any
                // other code reverses the order. Example: with code "EN", a blank Name_EN and Name
                // "A", the result is "A". If both are blank, the blank value is kept.
                if (userInfoHelper.LanguageCode == "KO")
                {
                    userName = name;
                    if (string.IsNullOrWhiteSpace(userName))
                    {
                        userName = nameEN;
                    }
                }
                else
                {
                    userName = nameEN;
                    if (string.IsNullOrWhiteSpace(userName))
                    {
                        userName = name;
                    }
                }

                listUsers.Add(new HolidayGroupOfUser { UserNo = (int)row["UserNo"], UserName = userName });
            }
            // Departments use the same name choice, keyed by DepartNo.
            foreach (DataRow row in departmentTable.Rows)
            {
                string name = (string)row["Name"];
                string nameEN = (string)row["Name_EN"];
                string departName = "";
                if (userInfoHelper.LanguageCode == "KO")
                {
                    departName = name;
                    if (string.IsNullOrWhiteSpace(departName))
                    {
                        departName = nameEN;
                    }
                }
                else
                {
                    departName = nameEN;
                    if (string.IsNullOrWhiteSpace(departName))
                    {
                        departName = name;
                    }
                }
                listDepartments.Add(new HolidayGroupOfDepartment { DepartNo = (int)row["DepartNo"], DepartName = departName });
            }

            // Callers must cast by position: element 0 is List<HolidayGroupOfUser> and element 1
            // is List<HolidayGroupOfDepartment>. Only UserNo/UserName and DepartNo/DepartName are
            // filled.
            return new object[] { listUsers, listDepartments };
        }

        public bool UpdateHolidayGroupOfUser(HolidayGroupOfUser groupOfUser)
        {
            return mHolidayDac.UpdateHolidayGroupOfUser(groupOfUser.UserNo, groupOfUser.ModUserNo, groupOfUser.ModDate, groupOfUser.GroupNo);
        }

        public bool DeleteHolidayGroupOfUser(int userNo)
        {
            // Removal is keyed only by userNo, with no group number.
            return mHolidayDac.DeleteHolidayGroupOfUser(userNo);
        }

        public bool UpdateHolidayGroupOfDepartment(HolidayGroupOfDepartment groupOfDepartment)
        {
            return mHolidayDac.UpdateHolidayGroupOfDepartment(groupOfDepartment.DepartNo, groupOfDepartment.ModUserNo, groupOfDepartment.ModDate, groupOfDepartment.GroupNo);
        }

        public bool DeleteHolidayGroupOfDepartment(int departNo)
        {
            return mHolidayDac.DeleteHolidayGroupOfDepartment(departNo);
        }

        #endregion

        #region Holiday

        public List<Holiday> GetAllOfHolidays(int groupNo)
        {
            // Each result's GroupNo is set from the argument, whatever the row holds.
            var dataTable = mHolidayDac.GetAllOfHolidays(groupNo);
            var list = new List<Holiday>();

            foreach (DataRow row in dataTable.Rows)
            {
                list.Add(new Holiday()
                {
                    HolidayNo = (int)row["HolidayNo"],
                    ModUserNo = (int)row["ModUserNo"],
                    ModDate = (DateTime)row["ModDate"],
                    GroupNo = groupNo,
                    HolidayType = (int)row["HolidayType"],
                    HolidayDate = (string)row["HolidayDate"],
                    Lunar = (string)row["Lunar"],
                    Substitution = (string)row["Substitution"],
                    Title = (string)row["Title"],
                    Description = (string)row["Description"]
                });
            }

            return list;
        }

        public List<Holiday> GetHolidays(int groupNo)
        {
            // Mapping is identical to GetAllOfHolidays; only the DAC query differs between the
            // two.
            var dataTable = mHolidayDac.GetHolidays(groupNo);
            var list = new List<Holiday>();

            foreach (DataRow row in dataTable.Rows)
            {
                list.Add(new Holiday()
                {
                    HolidayNo = (int)row["HolidayNo"],
                    ModUserNo = (int)row["ModUserNo"],
                    ModDate = (DateTime)row["ModDate"],
                    GroupNo = groupNo,
                    HolidayType = (int)row["HolidayType"],
                    HolidayDate = (string)row["HolidayDate"],
                    Lunar = (string)row["Lunar"],
                    Substitution = (string)row["Substitution"],
                    Title = (string)row["Title"],
                    Description = (string)row["Description"]
                });
            }

            return list;
        }

        public Holiday GetHolidayForSaturdayAndSunday(int groupNo)
        {
            var row = mHolidayDac.GetHolidayForSaturdayAndSunday(groupNo);

            // No row for the group gives null, so callers must handle a group without a weekend
            // entry.
            if (row == null)
            {
                return null;
            }

            return new Holiday()
            {
                HolidayNo = (int)row["HolidayNo"],
                ModUserNo = (int)row["ModUserNo"],
                ModDate = (DateTime)row["ModDate"],
                GroupNo = groupNo,
                HolidayType = (int)row["HolidayType"],
                HolidayDate = (string)row["HolidayDate"],
                Lunar = (string)row["Lunar"],
                Substitution = (string)row["Substitution"],
                Title = (string)row["Title"],
                Description = (string)row["Description"]
            };
        }

        public bool UpdateHolidayForSaturdayAndSunday(Holiday holiday)
        {
            // Keyed by GroupNo, not HolidayNo. Only HolidayDate and the modification user and date
            // are sent.
            return mHolidayDac.UpdateHolidayForSaturdayAndSunday(holiday.GroupNo, holiday.ModUserNo, holiday.ModDate, holiday.HolidayDate);
        }

        public int InsertHoliday(Holiday holiday)
        {
            // The DAC's int is passed back unchanged, and the argument's HolidayNo is not sent.
            return mHolidayDac.InsertHoliday(
                    holiday.ModUserNo,
                    holiday.ModDate,
                    holiday.GroupNo,
                    holiday.HolidayType,
                    holiday.HolidayDate,
                    holiday.Lunar,
                    holiday.Substitution,
                    holiday.Title,
                    holiday.Description
                );
        }

        public bool UpdateHoliday(Holiday holiday)
        {
            // GroupNo is not sent, so this call cannot move a holiday to another group.
            return mHolidayDac.UpdateHoliday(
                    holiday.HolidayNo,
                    holiday.ModUserNo,
                    holiday.ModDate,
                    holiday.HolidayType,
                    holiday.HolidayDate,
                    holiday.Lunar,
                    holiday.Substitution,
                    holiday.Title,
                    holiday.Description
                );
        }

        public bool DeleteHoliday(int holidayNo)
        {
            return mHolidayDac.DeleteHoliday(holidayNo);
        }

        public string GetHolidaysForEngineFormatByUser(int userNo)
        {
            // Resolves the user's holiday group first; the group number is whatever int the DAC
            // returns for that user.
            var groupNo = mHolidayDac.GetHolidayGroupNoByUser(userNo);

            return GetHolidaysForEngineFormat(groupNo);
        }

        /// <summary>
        /// Each holiday becomes one line ending in a newline, in DAC row order. Types other than
        /// the four checked produce no line, and an empty group gives an empty string.
        /// </summary>
        string GetHolidaysForEngineFormat(int groupNo)
        {
            var stringBuilder = new StringBuilder();

            var holidayList = GetAllOfHolidays(groupNo);
            foreach (var holiday in holidayList)
            {
                // Weekend entries carry no type prefix: HolidayDate, Title and Description are
                // joined by slashes. For example, date D, title T and description X give D/T/X.
                if (holiday.HolidayType == HolidayType.SaturdayAndSunday)
                {
                    stringBuilder.AppendFormat("{0}/{1}/{2}\n", holiday.HolidayDate, holiday.Title, holiday.Description);
                }
                else if (holiday.HolidayType == HolidayType.EveryYear)
                {
                    // EveryYear and SpecifiedDay share one layout: the numeric type, HolidayDate,
                    // Lunar and Substitution joined by commas, then /Title/Description. For
                    // example, type n with D, L, S, T and X gives n,D,L,S/T/X.
                    stringBuilder.AppendFormat("{0},{1},{2},{3}/{4}/{5}\n", holiday.HolidayType, holiday.HolidayDate, holiday.Lunar, holiday.Substitution, holiday.Title, holiday.Description);
                }
                else if (holiday.HolidayType == HolidayType.SpecifiedDay)
                {
                    stringBuilder.AppendFormat("{0},{1},{2},{3}/{4}/{5}\n", holiday.HolidayType, holiday.HolidayDate, holiday.Lunar, holiday.Substitution, holiday.Title, holiday.Description);
                }
                else if (holiday.HolidayType == HolidayType.AlternativeWork)
                {
                    // AlternativeWork drops Lunar and Substitution, giving n,D/T/X.
                    stringBuilder.AppendFormat("{0},{1}/{2}/{3}\n", holiday.HolidayType, holiday.HolidayDate, holiday.Title, holiday.Description);
                }
            }
            return stringBuilder.ToString();
        }

        #endregion
    }
}
