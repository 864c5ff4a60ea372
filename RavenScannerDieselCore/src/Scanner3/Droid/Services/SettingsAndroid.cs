/*
 * Holds SettingsService's typed settings in the private "RavenScannerDiesel.settings"
 * SharedPreferences file on Android. Strings, bools, ints and floats map straight to the matching
 * preference types. Version, DateTime and Guid values are stored as strings and parsed on load,
 * and the secure-string pair calls the plain string methods. Each save opens an editor, puts one
 * value and commits it synchronously.
 */
using Android.Content;
using Raven.ScannerDiesel.Core;
using Raven.ScannerDiesel.Core.Services;
using System;
using System.Text;

namespace Scanner3.Droid.Services
{
    [ServiceMapping(typeof(SettingsService))]
    public class SettingsAndroid : SettingsService
    {
        /// <summary>
        /// Opened once from MainActivity, so the AplicativoAndroid singleton must be initialized
        /// before this service is built.
        /// </summary>
        private ISharedPreferences preferences;

        public SettingsAndroid()
        {
            preferences = ((AplicativoAndroid)Aplicativo.Instance).MainActivity.GetSharedPreferences("RavenScannerDiesel.settings", FileCreationMode.Private);
        }

        public override TipoSO Sistema => TipoSO.Android;

        /// <summary>
        /// Calls the plain string methods, so secure and ordinary string settings share the same
        /// key space in the one file.
        /// </summary>
        protected override string LoadSecureStringSetting(string key, string padrao = null)
        {
            return LoadStringSetting(key, padrao);
        }

        protected override void SaveSecureStringSetting(string key, string valor)
        {
            SaveStringSetting(key, valor);
        }

        protected override string LoadStringSetting(string key, string padrao = null)
        {
            return preferences.GetString(key, padrao);
        }

        protected override void SaveStringSetting(string key, string valor)
        {
            var edit = preferences.Edit();
            edit.PutString(key, valor);
            edit.Commit();
        }

        protected override bool LoadBoolSetting(string key, bool padrao = false)
        {
            return preferences.GetBoolean(key, padrao);
        }

        protected override void SaveBoolSetting(string key, bool valor)
        {
            var edit = preferences.Edit();
            edit.PutBoolean(key, valor);
            edit.Commit();
        }

        protected override Version LoadVersionSetting(string key, Version padrao = null)
        {
            // The default is turned into a string first so that a missing key parses back to the
            // default.
            return Version.Parse(LoadStringSetting(key, padrao?.ToString()));
        }

        protected override void SaveVersionSetting(string key, Version valor)
        {
            SaveStringSetting(key, valor.ToString());
        }

        protected override DateTime LoadDateTimeSetting(string key, DateTime padrao)
        {
            try
            {
                // Uses the "u" pattern (yyyy-MM-dd HH:mm:ssZ) in both directions. A missing key
                // parses the formatted default, and a stored value that fails to parse falls back
                // to padrao. The "u" pattern keeps whole seconds only, so fractions of a second
                // are lost.
                return DateTime.ParseExact(LoadStringSetting(key, padrao.ToString("u")), "u", null);
            }
            catch
            {
                return padrao;
            }
        }

        protected override void SaveDateTimeSetting(string key, DateTime valor)
        {
            // Written in the exact format that LoadDateTimeSetting parses.
            SaveStringSetting(key, valor.ToString("u"));
        }

        protected override int LoadIntSetting(string key, int padrao = 0)
        {
            return preferences.GetInt(key, padrao);
        }

        protected override void SaveIntSetting(string key, int valor)
        {
            var edit = preferences.Edit();
            edit.PutInt(key, valor);
            edit.Commit();
        }

        protected override float LoadFloatSetting(string key, float padrao = 0)
        {
            return preferences.GetFloat(key, padrao);
        }

        protected override void SaveFloatSetting(string key, float valor)
        {
            var edit = preferences.Edit();
            edit.PutFloat(key, valor);
            edit.Commit();
        }

        protected override Guid LoadGuidSetting(string key, Guid padrao)
        {
            // Guid.ToString gives the hyphenated form, which Guid.Parse reads back. A stored
            // string in no Guid format makes Parse throw, because this method has no catch.
            string s = preferences.GetString(key, padrao.ToString());
            var guid = Guid.Parse(s);
            return guid;
        }

        protected override void SaveGuidSetting(string key, Guid valor)
        {
            var edit = preferences.Edit();
            edit.PutString(key, valor.ToString());
            edit.Commit();
        }
    }
}
