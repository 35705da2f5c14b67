/*
 * Reads and writes default and per-user settings through SettingDac, storing a user's dashboard
 * display order as a JSON array string. GetUserSetting creates and saves a user's setting row on
 * first read, seeding the order from the user's existing dashboards and FirstProjectCode from the
 * default setting of that name. DashBoardBiz calls back into this class to keep that order
 * current.
 */
using System;
using System.Collections.Generic;
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Main.DataModel;
using WelmeVex.Platform.Main.DataAccess;
using Newtonsoft.Json;

namespace WelmeVex.Platform.Main.Business
{
    public class SettingBiz : BaseBiz
    {
        private SettingDac mSettingDac = new SettingDac();
        
        public DefaultUserSetting GetDefaultUserSetting(String settingName)
        {
            var dr = mSettingDac.GetDefaultUserSetting(settingName);

            // Returns null when no default exists under settingName.
            if (dr == null)
                return null;
            else
                return new DefaultUserSetting
                {
                    SettingName = settingName,
                    SettingValue = (String)dr["SettingValue"]
                };
        }

        public Boolean InsertDefaultUserSetting(String settingName, String settingValue)
        {
            return mSettingDac.InsertDefaultUserSetting(settingName, settingValue);
        }

        public Boolean UpdateDefaultUserSetting(String settingName, String settingValue)
        {
            return mSettingDac.UpdateDefaultUserSetting(settingName, settingValue);
        }

        public UserSetting GetUserSetting(Int32 userNo)
        {
            var dr = mSettingDac.GetUserSetting(userNo);

            var lDashBoardOrder = new List<Int32>();

            if (dr == null)
            {
                //  유저가 처음 열었을 때 기본 DashBoard 리스트 불러오는 부분

                var biz = new DashBoardBiz();

                // The seeded order follows the sequence GetDashBoards returns.
                foreach (var db in biz.GetDashBoards(userNo))
                    lDashBoardOrder.Add(db.BoardNo);

                var defaultSetting = this.GetDefaultUserSetting("FirstProjectCode");

                // Without a FirstProjectCode default, null is returned and nothing is saved, so
                // the next call takes this branch again.
                if (defaultSetting == null)
                    return null;

                var setting = new UserSetting
                {
                    UserNo = userNo,
                    UseCustomDashBoard = false,
                    DashBoardDisplayOrder = lDashBoardOrder,
                    IsDashBoardChangeNotification = false,
                    FirstProjectCode = defaultSetting.SettingValue
                };

                // The insert result is not checked; the built setting is returned either way.
                InsertUserSetting(setting);

                return setting;
            }

            else
            {
                // The column holds JSON such as [3,7,9]; each element is converted through its
                // text, so 3 becomes "3" and then 3, giving the list [3, 7, 9].
                foreach (var no in (JsonConvert.DeserializeObject((String)dr["DashBoardDisplayOrder"]) as IEnumerable<dynamic>))
                    lDashBoardOrder.Add(Int32.Parse(no.ToString()));

                return new UserSetting
                {
                    UserNo = userNo,
                    UseCustomDashBoard = (Boolean)dr["UseCustomDashBoard"],
                    DashBoardDisplayOrder = lDashBoardOrder,
                    IsDashBoardChangeNotification = (Boolean)dr["IsDashBoardChangeNotification"],
                    FirstProjectCode = (string)dr["FirstProjectCode"]
                };
            }
        }

        public Boolean InsertUserSetting(UserSetting setting)
        {
            // The order is serialized to the same JSON array form that GetUserSetting parses back.
            return mSettingDac.InsertUserSetting(setting.UserNo, setting.UseCustomDashBoard, JsonConvert.SerializeObject(setting.DashBoardDisplayOrder), setting.IsDashBoardChangeNotification, setting.FirstProjectCode);
        }

        public Boolean UpdateUserSetting_DashBoardDisplayOrder(Int32 userNo, List<int> dashBoardDisplayOrder)
        {
            // Sends the full list serialized as one JSON array; callers such as DashBoardBiz read,
            // edit and pass back the complete order.
            return mSettingDac.UpdateUserSetting_DashBoardDisplayOrder(userNo, JsonConvert.SerializeObject(dashBoardDisplayOrder));
        }

        public Boolean UpdateUserSetting_IsDashBoardChangeNotification(Int32 userNo, Boolean isDashBoardChangeNotification)
        {
            return mSettingDac.UpdateUserSetting_IsDashBoardChangeNotification(userNo, isDashBoardChangeNotification);
        }

        public Boolean UpdateUserSettings_FirstProjectCode(Int32 userNo, String firstProjectCode)
        {
            return mSettingDac.UpdateUserSettings_FirstProjectCode(userNo, firstProjectCode);
        }

    }
}
