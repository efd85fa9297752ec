/*
 * Lists every state as ID and name, sorted by name, through one query mapped by DataAccess.Map.
 */
using System.Collections.Generic;
using Jalsano.TDS.BusinessObjects;

namespace Jalsano.TDS.BusinessLayer.Facade
{
    public class StateFacade
    {
        public List<State> GetStates()
        {
            return DataAccess.Map<State>(DataAccess.Query("SELECT StateID, StateName FROM states ORDER BY StateName"));
        }
    }
}
