/*
 * Reads position and duty records through PositionDac, turns each row into a Position or Duty with
 * localized Name and ModUserName, and forwards inserts and single-field updates to the same
 * PositionDac instance. The language comes from mUserInfoHelper, captured from
 * UserInfoHelper.GetCurrent() when the object is built. One rule applies in every reader: KO
 * prefers the default column and falls back to _EN, while EN, CH, JP and VN prefer their own
 * column and fall back to the default. Any other code behaves like EN. The position and duty
 * halves mirror each other method for method, so a mapping change in one half has a twin in the
 * other.
 */
using System;
using System.Collections.Generic;
using System.Data;

using Newtonsoft.Json;

using WelmeVex.Platform.Common;
using WelmeVex.Platform.Authentication;
using WelmeVex.Platform.Organization.DataModel;
using WelmeVex.Platform.Organization.DataAccess;

namespace WelmeVex.Platform.Organization.Business
{
    /// <summary>
    /// PositionBiz 개체는 직급에 대한 비지니스 처리를 담당하는 기본 개체입니다. 
    /// </summary>
    public class PositionBiz : BaseBiz
    {
        /// <summary>
        /// Captured once at construction; its LanguageCode is read again for every row and every
        /// single lookup.
        /// </summary>
        private UserInfoHelper mUserInfoHelper = UserInfoHelper.GetCurrent();

        /// <summary>
        /// Data access object shared by all position and duty methods of this instance.
        /// </summary>
        PositionDac mPositionDac = new PositionDac();

        #region 직급

        /// <summary>
        /// 직급 목록을 읽어옵니다.
        /// </summary>
        /// <returns>생성된 직급 개체 집합</returns>
        public List<Position> GetPositions(bool alsoDisabled)
        {
            // alsoDisabled is passed to the Dac unchanged, and any filtering of disabled rows
            // happens there; this method keeps every row it receives.
            DataTable dt = mPositionDac.GetPositions(alsoDisabled);

            List<Position> result = new List<Position>();
            // These locals are overwritten at the start of each row, so nothing leaks from one
            // position to the next. _ModUserName and _Name are assigned in every branch of the
            // language chain below.
            string ModUserName = "";
            string ModUserName_EN = "";
            string ModUserName_CH = "";
            string ModUserName_JP = "";
            string ModUserName_VN = "";
            string Name = "";
            string Name_EN = "";
            string Name_CH = "";
            string Name_JP = "";
            string Name_VN = "";
            string _ModUserName;
            string _Name;

            foreach (DataRow dr in dt.Rows)
            {
                // All ten name columns are cast directly to string, so each must be present and
                // non-DBNull even when the current language never reads it.
                ModUserName = (string)dr["ModUserName"];
                ModUserName_EN = (string)dr["ModUserName_EN"];
                ModUserName_CH = (string)dr["ModUserName_CH"];
                ModUserName_JP = (string)dr["ModUserName_JP"];
                ModUserName_VN = (string)dr["ModUserName_VN"];
                Name = (string)dr["Name"];
                Name_EN = (string)dr["Name_EN"];
                Name_CH = (string)dr["Name_CH"];
                Name_JP = (string)dr["Name_JP"];
                Name_VN = (string)dr["Name_VN"];
                // KO is the only branch whose fallback is the _EN column. Example: with code KO,
                // Name "" and Name_EN "Manager" give _Name "Manager".
                if ( mUserInfoHelper.LanguageCode == "KO")
                {
                    _ModUserName = ModUserName;
                    _Name = Name;
                    if (String.IsNullOrWhiteSpace(_ModUserName))
                        _ModUserName = ModUserName_EN;
                    if (String.IsNullOrWhiteSpace(_Name))
                        _Name = Name_EN;
                }else if (mUserInfoHelper.LanguageCode == "EN")
                {
                    // EN prefers the _EN columns and falls back to the default columns when they
                    // are null, empty or whitespace.
                    _ModUserName = ModUserName_EN;
                    _Name = Name_EN;
                    if (String.IsNullOrWhiteSpace(_ModUserName))
                        _ModUserName = ModUserName;
                    if (String.IsNullOrWhiteSpace(_Name))
                        _Name = Name;
                }
                else if (mUserInfoHelper.LanguageCode == "CH")
                {
                    // CH, JP and VN follow the same pattern with their own columns. A Name_CH of "
                    // " counts as missing, so the default Name is shown.
                    _ModUserName = ModUserName_CH;
                    _Name = Name_CH;
                    if (String.IsNullOrWhiteSpace(_ModUserName))
                        _ModUserName = ModUserName;
                    if (String.IsNullOrWhiteSpace(_Name))
                        _Name = Name;
                }
                else if (mUserInfoHelper.LanguageCode == "JP")
                {
                    // Same selection as CH, using the _JP columns.
                    _ModUserName = ModUserName_JP;
                    _Name = Name_JP;
                    if (String.IsNullOrWhiteSpace(_ModUserName))
                        _ModUserName = ModUserName;
                    if (String.IsNullOrWhiteSpace(_Name))
                        _Name = Name;
                }
                else if (mUserInfoHelper.LanguageCode == "VN")
                {
                    // Same selection as CH, using the _VN columns.
                    _ModUserName = ModUserName_VN;
                    _Name = Name_VN;
                    if (String.IsNullOrWhiteSpace(_ModUserName))
                        _ModUserName = ModUserName;
                    if (String.IsNullOrWhiteSpace(_Name))
                        _Name = Name;
                }else
                {
                    // Any other code lands here and is treated like EN, including null or a
                    // lowercase "ko", because the string comparisons are exact and case-sensitive.
                    _ModUserName = ModUserName_EN;
                    _Name = Name_EN;
                    if (String.IsNullOrWhiteSpace(_ModUserName))
                        _ModUserName = ModUserName;
                    if (String.IsNullOrWhiteSpace(_Name))
                        _Name = Name;
                }


                // Name_Default and each language column keep the raw values, while Name and
                // ModUserName carry the localized choice. Each fallback is decided on its own, so
                // Name may come from one column and ModUserName from another.
                result.Add(new Position()
                {
                    PositionNo = (int)dr["PositionNo"],
                    ModUserNo = (int)dr["ModUserNo"],
                    ModUserName = _ModUserName,
                    ModDate = (DateTime)dr["ModDate"],
                    Name_Default = Name,
                    Name_EN = Name_EN,
                    Name_CH = Name_CH,
                    Name_JP = Name_JP,
                    Name_VN = Name_VN,
                    Name = _Name,
                    SortNo = (int)dr["SortNo"],
                    Enabled = (bool)dr["Enabled"],
                });
            }

            // An empty table gives an empty list, never null.
            return result;
        }

        /// <summary>
        /// 직급 목록을 읽어옵니다.(비활성화된 직급은 보이지 않음)
        /// </summary>
        /// <returns>생성된 직급 개체 집합</returns>
        public List<Position> GetPositions()
        {
            // Always passes alsoDisabled as false.
            return GetPositions(false);
        }

        /// <summary>
        /// 직급 정보를 가져옵니다.
        /// </summary>
        /// <param name="positionNo">직급 번호</param>
        /// <returns></returns>
        public Position GetPosition(int positionNo)
        {
            // A null row means no position was found, and the method then returns null at the end
            // instead of throwing.
            DataRow dr = mPositionDac.GetPosition(positionNo);
            string Name = "";
            string Name_EN = "";
            string Name_CH = "";
            string Name_JP = "";
            string Name_VN = "";
            string _Name;
            if ( dr != null)
            {
                // The same five-language selection as GetPositions, but only for Name; no
                // ModUserName columns are read in this method.
                Name = (string)dr["Name"];
                Name_EN = (string)dr["Name_EN"];
                Name_CH = (string)dr["Name_CH"];
                Name_JP = (string)dr["Name_JP"];
                Name_VN = (string)dr["Name_VN"];
                // KO falls back to Name_EN, while every other branch, the final else included,
                // falls back to the default Name.
                if (mUserInfoHelper.LanguageCode == "KO")
                {
                    _Name = Name;
                    if (String.IsNullOrWhiteSpace(_Name))
                        _Name = Name_EN;
                }
                else if (mUserInfoHelper.LanguageCode == "EN")
                {
                    _Name = Name_EN;
                    if (String.IsNullOrWhiteSpace(_Name))
                        _Name = Name;
                }
                else if (mUserInfoHelper.LanguageCode == "CH")
                {
                    _Name = Name_CH;
                    if (String.IsNullOrWhiteSpace(_Name))
                        _Name = Name;
                }
                else if (mUserInfoHelper.LanguageCode == "JP")
                {
                    _Name = Name_JP;
                    if (String.IsNullOrWhiteSpace(_Name))
                        _Name = Name;
                }
                else if (mUserInfoHelper.LanguageCode == "VN")
                {
                    _Name = Name_VN;
                    if (String.IsNullOrWhiteSpace(_Name))
                        _Name = Name;
                }
                else
                {
                    // Unknown codes use the English column first, matching GetPositions.
                    _Name = Name_EN;
                    if (String.IsNullOrWhiteSpace(_Name))
                        _Name = Name;
                }


                // ModUserName comes back as an empty string here, unlike the list from
                // GetPositions.
                return new Position()
                {
                    PositionNo = (int)dr["PositionNo"],
                    ModUserNo = (int)dr["ModUserNo"],
                    ModUserName = "",
                    ModDate = (DateTime)dr["ModDate"],
                    Name_Default = Name,
                    Name_EN = Name_EN,
                    Name_CH = Name_CH,
                    Name_JP = Name_JP,
                    Name_VN = Name_VN,
                    Name = _Name,
                    SortNo = (int)dr["SortNo"],
                    Enabled = (bool)dr["Enabled"],
                };
            }
            // Reached only when the Dac returned no row.
            return null;
        }

        /// <summary>
        /// 직급을 추가합니다.
        /// </summary>
        /// <param name="position">직급</param>
        /// <returns>직급이 추가되었다면 PositionNo가 반환되고, 중복이 발생하면 0보다 작은 값이 반환됩니다.</returns>
        public int InsertPosition(Position position)
        {
            //Note>> Dac에서 위치를 자동으로 조정하므로 먼저 insert를 하고 update를 하지 않아도 됨.
            int positionNo = mPositionDac.InsertPosition(position.ModUserNo, position.ModDate, position.Name_Default, position.Name_EN, position.Name_CH, position.Name_JP, position.Name_VN);
            // positionNo is the Dac's result passed on unchanged. The call above sends
            // Name_Default rather than the localized Name and leaves out SortNo and Enabled.
            return positionNo;
        }

        /// <summary>
        /// 직급의 사용 상태를 변경합니다.
        /// </summary>
        /// <param name="positionNo">직급 번호</param>
        /// <param name="modUserNo">수정자</param>
        /// <param name="modDate">수정일</param>
        /// <param name="enabled">사용 여부</param>
        /// <returns></returns>
        public bool UpdatePosition_Enabled(int positionNo, int modUserNo, DateTime modDate, bool enabled)
        {
            // A thin pass-through: the arguments go to the Dac in the same order, and its bool
            // result is returned untouched.
            return mPositionDac.UpdatePosition_Enabled(positionNo, modUserNo, modDate, enabled);
        }

        /// <summary>
        /// 직급을 변경합니다.
        /// </summary>
        /// <param name="positionNo">직급 번호</param>
        /// <param name="modUserNo">수정자</param>
        /// <param name="modDate">수정일</param>
        /// <param name="name">명칭</param>
        /// <returns></returns>
        public bool UpdatePosition_Name(int positionNo, int modUserNo, DateTime modDate, string name)
        {
            // Separate methods below update the _EN, _CH, _JP and _VN names; this one forwards
            // only name.
            return mPositionDac.UpdatePosition_Name( positionNo, modUserNo, modDate, name);
        }

        /// <summary>
        /// 직급 영문을 변경합니다.
        /// </summary>
        /// <param name="positionNo">직급 번호</param>
        /// <param name="modUserNo">수정자</param>
        /// <param name="modDate">수정일</param>
        /// <param name="name_EN">명칭 영문</param>
        /// <returns></returns>
        public bool UpdatePosition_Name_EN(int positionNo, int modUserNo, DateTime modDate, string name_EN)
        {
            // Same pass-through shape as UpdatePosition_Name. modDate is forwarded as the caller
            // gave it, and this layer does not stamp the current time.
            return mPositionDac.UpdatePosition_Name_EN(positionNo, modUserNo, modDate, name_EN);
        }

        /// <summary>
        /// 직급 중문을 변경합니다.
        /// </summary>
        /// <param name="positionNo">직급 번호</param>
        /// <param name="modUserNo">수정자</param>
        /// <param name="modDate">수정일</param>
        /// <param name="name_CH">명칭 중문</param>
        /// <returns></returns>
        public bool UpdatePosition_Name_CH(int positionNo, int modUserNo, DateTime modDate, string name_CH)
        {
            // Pass-through for the CH name, with the same argument order as the other name
            // updates.
            return mPositionDac.UpdatePosition_Name_CH(positionNo, modUserNo, modDate, name_CH);
        }

        /// <summary>
        /// 직급 일문을 변경합니다.
        /// </summary>
        /// <param name="positionNo">직급 번호</param>
        /// <param name="modUserNo">수정자</param>
        /// <param name="modDate">수정일</param>
        /// <param name="name_JP">명칭 일문</param>
        /// <returns></returns>
        public bool UpdatePosition_Name_JP(int positionNo, int modUserNo, DateTime modDate, string name_JP)
        {
            // Pass-through for the JP name, with the same argument order as the other name
            // updates.
            return mPositionDac.UpdatePosition_Name_JP(positionNo, modUserNo, modDate, name_JP);
        }

        /// <summary>
        /// 직급 베트남어를 변경합니다.
        /// </summary>
        /// <param name="positionNo">직급 번호</param>
        /// <param name="modUserNo">수정자</param>
        /// <param name="modDate">수정일</param>
        /// <param name="name_VN">명칭 베트남어</param>
        /// <returns></returns>
        public bool UpdatePosition_Name_VN(int positionNo, int modUserNo, DateTime modDate, string name_VN)
        {
            // Pass-through for the VN name, with the same argument order as the other name
            // updates.
            return mPositionDac.UpdatePosition_Name_VN(positionNo, modUserNo, modDate, name_VN);
        }

        /// <summary>
        /// 직급의 순서를 변경합니다.
        /// </summary>
        /// <param name="positionNo">직급 번호</param>
        /// <param name="modUserNo">수정자</param>
        /// <param name="modDate">수정일</param>
        /// <param name="sortNo">순서</param>
        /// <returns></returns>
        public bool UpdatePosition_SortNo(int positionNo, int modUserNo, DateTime modDate, int sortNo)
        {
            //Note>> 정렬 순서 번호 붙이는 것은 Dac에서 처리함.
            return mPositionDac.UpdatePosition_SortNo(positionNo, modUserNo, modDate, sortNo);
        }

        #endregion 직급

        #region 직책

        /// <summary>
        /// 직책 목록을 읽어옵니다.
        /// </summary>
        /// <returns>생성된 직책 개체 집합</returns>
        public List<Duty> GetDuties(bool alsoDisabled)
        {
            // The duty version of GetPositions, with the same row layout and language rules;
            // alsoDisabled goes to the Dac unchanged.
            DataTable dt = mPositionDac.GetDuties(alsoDisabled);

            // Each row adds one Duty, and an empty table gives an empty list.
            List<Duty> result = new List<Duty>();
            
            // Declared with VN before JP, but each local is still read from its matching column
            // below.
            string ModUserName = "";
            string ModUserName_EN = "";
            string ModUserName_CH = "";
            string ModUserName_VN = "";
            string ModUserName_JP = "";
            string Name = "";
            string Name_EN = "";
            string Name_CH = "";
            string Name_VN = "";
            string Name_JP = "";
            string _ModUserName;
            string _Name;

            foreach (DataRow dr in dt.Rows)
            {
                // As with positions, all ten name columns are cast directly, so a DBNull value
                // throws InvalidCastException and a missing column throws ArgumentException.
                ModUserName = (string)dr["ModUserName"];
                ModUserName_EN = (string)dr["ModUserName_EN"];
                ModUserName_CH = (string)dr["ModUserName_CH"];
                ModUserName_JP = (string)dr["ModUserName_JP"];
                ModUserName_VN = (string)dr["ModUserName_VN"];
                Name = (string)dr["Name"];
                Name_EN = (string)dr["Name_EN"];
                Name_CH = (string)dr["Name_CH"];
                Name_JP = (string)dr["Name_JP"];
                Name_VN = (string)dr["Name_VN"];
                // KO prefers the default columns and falls back to _EN, the reverse of every other
                // branch.
                if (mUserInfoHelper.LanguageCode == "KO")
                {
                    _ModUserName = ModUserName;
                    _Name = Name;
                    if (String.IsNullOrWhiteSpace(_ModUserName))
                        _ModUserName = ModUserName_EN;
                    if (String.IsNullOrWhiteSpace(_Name))
                        _Name = Name_EN;
                }
                else if (mUserInfoHelper.LanguageCode == "EN")
                {
                    // EN prefers the _EN columns and falls back to the default ones.
                    _ModUserName = ModUserName_EN;
                    _Name = Name_EN;
                    if (String.IsNullOrWhiteSpace(_ModUserName))
                        _ModUserName = ModUserName;
                    if (String.IsNullOrWhiteSpace(_Name))
                        _Name = Name;
                }
                else if (mUserInfoHelper.LanguageCode == "CH")
                {
                    _ModUserName = ModUserName_CH;
                    _Name = Name_CH;
                    if (String.IsNullOrWhiteSpace(_ModUserName))
                        _ModUserName = ModUserName;
                    if (String.IsNullOrWhiteSpace(_Name))
                        _Name = Name;
                }
                else if (mUserInfoHelper.LanguageCode == "JP")
                {
                    // Example with code JP: Name_JP "" and Name "Lead" give _Name "Lead", while a
                    // non-blank ModUserName_JP is used as is.
                    _ModUserName = ModUserName_JP;
                    _Name = Name_JP;
                    if (String.IsNullOrWhiteSpace(_ModUserName))
                        _ModUserName = ModUserName;
                    if (String.IsNullOrWhiteSpace(_Name))
                        _Name = Name;
                }
                else if (mUserInfoHelper.LanguageCode == "VN")
                {
                    _ModUserName = ModUserName_VN;
                    _Name = Name_VN;
                    if (String.IsNullOrWhiteSpace(_ModUserName))
                        _ModUserName = ModUserName;
                    if (String.IsNullOrWhiteSpace(_Name))
                        _Name = Name;
                }
                else
                {
                    // Unmatched codes take the English-first path, the same default used for
                    // positions.
                    _ModUserName = ModUserName_EN;
                    _Name = Name_EN;
                    if (String.IsNullOrWhiteSpace(_ModUserName))
                        _ModUserName = ModUserName;
                    if (String.IsNullOrWhiteSpace(_Name))
                        _Name = Name;
                }

                // The raw Name_Default and language columns are kept beside the chosen Name and
                // ModUserName, so every translation stays available on the returned Duty.
                result.Add(new Duty()
                {
                    DutyNo = (int)dr["DutyNo"],
                    ModUserNo = (int)dr["ModUserNo"],
                    ModUserName = _ModUserName,
                    ModDate = (DateTime)dr["ModDate"],
                    Name_Default = Name,
                    Name_EN = Name_EN,
                    Name_CH = Name_CH,
                    Name_JP = Name_JP,
                    Name_VN = Name_VN,
                    Name = _Name,
                    SortNo = (int)dr["SortNo"],
                    Enabled = (bool)dr["Enabled"],
                });
            }

            return result;
        }

        /// <summary>
        /// 직책 목록을 읽어옵니다.(비활성화된 직책은 보이지 않음)
        /// </summary>
        /// <returns>생성된 직책 개체 집합</returns>
        public List<Duty> GetDuties()
        {
            // Always passes alsoDisabled as false.
            return GetDuties(false);
        }

        /// <summary>
        /// 직책 정보를 가져옵니다.
        /// </summary>
        /// <param name="dutyNo">직책 번호</param>
        /// <returns></returns>
        public Duty GetDuty(int dutyNo)
        {
            // A null row yields null at the end, so callers must check the result before using it.
            DataRow dr = mPositionDac.GetDuty(dutyNo);
            string Name = "";
            string Name_EN = "";
            string Name_CH = "";
            string Name_JP = "";
            string Name_VN = "";
            string _Name;
            if (dr != null)
            {
                // Only Name is localized for a single duty. KO falls back to Name_EN, and every
                // other code falls back to the default Name.
                Name = (string)dr["Name"];
                Name_EN = (string)dr["Name_EN"];
                Name_CH = (string)dr["Name_CH"];
                Name_JP = (string)dr["Name_JP"];
                Name_VN = (string)dr["Name_VN"];
                if (mUserInfoHelper.LanguageCode == "KO")
                {
                    _Name = Name;
                    if (String.IsNullOrWhiteSpace(_Name))
                        _Name = Name_EN;
                }
                else if (mUserInfoHelper.LanguageCode == "EN")
                {
                    _Name = Name_EN;
                    if (String.IsNullOrWhiteSpace(_Name))
                        _Name = Name;
                }
                else if (mUserInfoHelper.LanguageCode == "CH")
                {
                    _Name = Name_CH;
                    if (String.IsNullOrWhiteSpace(_Name))
                        _Name = Name;
                }
                else if (mUserInfoHelper.LanguageCode == "JP")
                {
                    _Name = Name_JP;
                    if (String.IsNullOrWhiteSpace(_Name))
                        _Name = Name;
                }
                else if (mUserInfoHelper.LanguageCode == "VN")
                {
                    _Name = Name_VN;
                    if (String.IsNullOrWhiteSpace(_Name))
                        _Name = Name;
                }
                else
                {
                    // Unknown codes read Name_EN first, matching GetDuties.
                    _Name = Name_EN;
                    if (String.IsNullOrWhiteSpace(_Name))
                        _Name = Name;
                }


                // ModUserName is not looked up for a single duty and comes back empty.
                return new Duty()
                {
                    DutyNo = (int)dr["DutyNo"],
                    ModUserNo = (int)dr["ModUserNo"],
                    ModUserName = "",
                    ModDate = (DateTime)dr["ModDate"],
                    Name_Default = Name,
                    Name_EN = Name_EN,
                    Name_CH = Name_CH,
                    Name_JP = Name_JP,
                    Name_VN = Name_VN,
                    Name = _Name,
                    SortNo = (int)dr["SortNo"],
                    Enabled = (bool)dr["Enabled"],
                };
            }
            // Reached only when the Dac returned no row.
            return null;
        }

        /// <summary>
        /// 직책을 추가합니다.
        /// </summary>
        /// <param name="duty">직책</param>
        /// <returns>직책이 추가되었다면 DutyNo가 반환되고, 중복이 발생하면 0보다 작은 값이 반환됩니다.</returns>
        public int InsertDuty(Duty duty)
        {
            //Note>> Dac에서 위치를 자동으로 조정하므로 먼저 insert를 하고 update를 하지 않아도 됨.
            int dutyNo = mPositionDac.InsertDuty(duty.ModUserNo, duty.ModDate, duty.Name_Default, duty.Name_EN, duty.Name_CH, duty.Name_JP, duty.Name_VN);
            // dutyNo is the Dac's result as is; by the summary, a value below zero marks a
            // duplicate. The call sends Name_Default rather than the localized Name, and it leaves
            // out SortNo and Enabled.
            return dutyNo;
        }

        /// <summary>
        /// 직책의 사용 상태를 변경합니다.
        /// </summary>
        /// <param name="dutyNo">직책 번호</param>
        /// <param name="modUserNo">수정자</param>
        /// <param name="modDate">수정일</param>
        /// <param name="enabled">사용 여부</param>
        /// <returns></returns>
        public bool UpdateDuty_Enabled(int dutyNo, int modUserNo, DateTime modDate, bool enabled)
        {
            // Pass-through: enabled, modUserNo and modDate reach the Dac without checks, and its
            // bool is returned.
            return mPositionDac.UpdateDuty_Enabled(dutyNo, modUserNo, modDate, enabled);
        }

        /// <summary>
        /// 직책을 변경합니다.
        /// </summary>
        /// <param name="dutyNo">직책 번호</param>
        /// <param name="modUserNo">수정자</param>
        /// <param name="modDate">수정일</param>
        /// <param name="name">명칭</param>
        /// <returns></returns>
        public bool UpdateDuty_Name(int dutyNo, int modUserNo, DateTime modDate, string name)
        {
            // Forwards only name; the language-specific names have their own update methods.
            return mPositionDac.UpdateDuty_Name(dutyNo, modUserNo, modDate, name);
        }

        /// <summary>
        /// 직책 영문을 변경합니다.
        /// </summary>
        /// <param name="dutyNo">직책 번호</param>
        /// <param name="modUserNo">수정자</param>
        /// <param name="modDate">수정일</param>
        /// <param name="name_EN">명칭 영문</param>
        /// <returns></returns>
        public bool UpdateDuty_Name_EN(int dutyNo, int modUserNo, DateTime modDate, string name_EN)
        {
            // Pass-through for the EN name, with the same argument order as UpdateDuty_Name.
            return mPositionDac.UpdateDuty_Name_EN(dutyNo, modUserNo, modDate, name_EN);
        }

        /// <summary>
        /// 직책 베트남어를 변경합니다.
        /// </summary>
        /// <param name="dutyNo">직책 번호</param>
        /// <param name="modUserNo">수정자</param>
        /// <param name="modDate">수정일</param>
        /// <param name="name_VN">명칭 베트남어</param>
        /// <returns></returns>
        public bool UpdateDuty_Name_VN(int dutyNo, int modUserNo, DateTime modDate, string name_VN)
        {
            // Pass-through for the VN name, with the same argument order as UpdateDuty_Name.
            return mPositionDac.UpdateDuty_Name_VN(dutyNo, modUserNo, modDate, name_VN);
        }

        /// <summary>
        /// 직책 일문을 변경합니다.
        /// </summary>
        /// <param name="dutyNo">직책 번호</param>
        /// <param name="modUserNo">수정자</param>
        /// <param name="modDate">수정일</param>
        /// <param name="name_JP">명칭 일문</param>
        /// <returns></returns>
        public bool UpdateDuty_Name_JP(int dutyNo, int modUserNo, DateTime modDate, string name_JP)
        {
            // Pass-through for the JP name, with the same argument order as UpdateDuty_Name.
            return mPositionDac.UpdateDuty_Name_JP(dutyNo, modUserNo, modDate, name_JP);
        }

        /// <summary>
        /// 직책 중문을 변경합니다.
        /// </summary>
        /// <param name="dutyNo">직책 번호</param>
        /// <param name="modUserNo">수정자</param>
        /// <param name="modDate">수정일</param>
        /// <param name="name_CH">명칭 중문</param>
        /// <returns></returns>
        public bool UpdateDuty_Name_CH(int dutyNo, int modUserNo, DateTime modDate, string name_CH)
        {
            // Pass-through for the CH name; modDate is forwarded as the caller gave it.
            return mPositionDac.UpdateDuty_Name_CH(dutyNo, modUserNo, modDate, name_CH);
        }

        /// <summary>
        /// 직책의 순서를 변경합니다.
        /// </summary>
        /// <param name="dutyNo">직책 번호</param>
        /// <param name="modUserNo">수정자</param>
        /// <param name="modDate">수정일</param>
        /// <param name="sortNo">순서</param>
        /// <returns></returns>
        public bool UpdateDuty_SortNo(int dutyNo, int modUserNo, DateTime modDate, int sortNo)
        {
            //Note>> 정렬 순서 번호 붙이는 것은 Dac에서 처리함.
            return mPositionDac.UpdateDuty_SortNo(dutyNo, modUserNo, modDate, sortNo);
        }

        #endregion 직책

    }
}
