/*
 * Two classes turn a stored response or request entity into the text of a history entry. Both put
 * the request name into the Russian "request name" label. The response variant reaches that name
 * through the response's Request.
 */
namespace DRAMEVAN.Reporting.Client.API.DataSource.HistoryDataEngine
{
    using System;
    using DRAMEVAN.Reporting.Client.API.DataSource;

    using DataSourceEntity = DRAMEVAN.Reporting.Client.DataSource;

    public class HistoryItemResponseInfoProvider : IHistoryItemInfoProvider
    {
        private readonly DataSourceEntity.Response _entity;
        
        /// <summary>
        /// A null entity throws here at construction, so GetDescription never works with a null
        /// entity. The same guard appears in the request variant.
        /// </summary>
        public HistoryItemResponseInfoProvider (DataSourceEntity.Response entity)
        {
            if (entity==null)
            {
                throw new NullReferenceException("entity");
            }

            this._entity = entity;
        } 

        public string GetDescription ()
        {
            return string.Format("Название запроса: {0}", this._entity.Request.Name);
        }
    }

    public class HistoryItemRequestInfoProvider : IHistoryItemInfoProvider
    {
        private readonly DataSourceEntity.Request _entity;
        
        public HistoryItemRequestInfoProvider (DataSourceEntity.Request entity)
        {
            if (entity==null)
            {
                throw new NullReferenceException("entity");
            }

            this._entity = entity;
        }

        #region IHistoryItemInfoProvider Members

        public string GetDescription ()
        {
            return String.Format("Название запроса: {0}", this._entity.Name);
        }

        #endregion
    }
}
