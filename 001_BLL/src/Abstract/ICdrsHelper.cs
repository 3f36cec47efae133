using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Enums;
using Common.Models.Cdrs;

namespace BLL.Abstract
{
    /// <summary>
    /// Call records can be filtered by date range, numbers, status and direction. Null filters and
    /// the All values leave that criterion out.
    /// </summary>
    public interface ICdrsHelper
    {
        /// <summary>
        /// Получить список данных о сдеханных вызовах
        /// </summary>
        /// <param name="start">Дата с начала которой отбирать вызовы</param>
        /// <param name="end">Дата по которую отбирать вызовы</param>
        /// <param name="calling">С какого номера</param>
        /// <param name="called">На какой номер</param>
        /// <param name="status">Статус вызова</param>
        /// <param name="direction">Направление вызова</param>
        /// <returns></returns>
        Task<IEnumerable<CdrsModel>> GetCdrsListAsync(DateTime? start, DateTime? end,string calling=null, string called = null, CdrsStatus status = CdrsStatus.All, CdrsDirection direction = CdrsDirection.All);
        /// <summary>
        /// Проверка прав для прослушивания записей разговоров
        /// </summary>
        /// <returns></returns>
        Task<bool> CheckCdrsListPermissions();
    }
}
