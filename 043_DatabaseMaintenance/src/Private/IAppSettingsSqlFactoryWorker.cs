/*
 * Builds AppSettings queries for one key as FormattableString values: select, select-count, and
 * insert or update with a value.
 */
using System;
using System.Threading.Tasks;

namespace DatabaseMaintenance.Private
{
    internal interface IAppSettingsSqlFactoryWorker
    {
        Task<FormattableString> GetSelectSqlAsync(string key);
        Task<FormattableString> GetSelectCountSqlAsync(string key);
        Task<FormattableString> GetInsertSqlAsync(string key, string value);
        Task<FormattableString> GetUpdateSqlAsync(string key, string value);
    }
}
