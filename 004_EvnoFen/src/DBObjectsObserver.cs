/*
 * Keeps one process-wide registry of DBObject instances, keyed by type name plus primary key and
 * held through WeakReference, so the registry alone does not keep them alive. The two-argument
 * GetDBObject only returns cached Region, Ken and Event objects. The three-argument form falls
 * back to building the object by reflection and registering it through AddDBObject.
 */
using System;
using System.Collections;

namespace EvnoFen
{
	public class DBObjectsObserver
    {
        private DBObjectsObserver()
		{
		}

		public static DBObjectsObserver Instance()
		{
			if (m_Singleton == null)
			{
				m_Singleton = new DBObjectsObserver();
			}

			return m_Singleton;
		}

		public DBObject GetDBObject(Type DBObjectType, int PrimaryId)
		{
			// Type Region with id 12 gives the key "Region12"; AddDBObject builds keys the same
			// way from the object's runtime type.
			string allDBObjectsKey = DBObjectType.Name + PrimaryId.ToString();
			if (m_allDBObjects.ContainsKey(allDBObjectsKey))
			{
				WeakReference wrReference = (WeakReference)m_allDBObjects[allDBObjectsKey];
				// Region, Ken and Event are served from the cache; any other type always gets null.
				switch (DBObjectType.Name)
				{
					case "Region":
					case "Ken":
					case "Event":
						if (!wrReference.IsAlive)
						{
							// Dead entries are removed only here, and only for these three types.
							m_allDBObjects.Remove(allDBObjectsKey);
							return null;
						}

						return (DBObject)wrReference.Target;
					}
                
                return null;
			}
			else
			{
                return null;
			}
		}

		public DBObject GetDBObject(Type DBObjectType, int PrimaryId, object[] CtorParams)
		{
			DBObject dbRtn = GetDBObject(DBObjectType, PrimaryId);

            if (dbRtn == null)
            {
                try
                {
                    Type[] pTypes = new Type[CtorParams.Length];
                    for (int i = 0; i < pTypes.Length; i++)
                    {
                        // The constructor is matched on the exact runtime types of CtorParams; a
                        // null element, no matching constructor or a throwing constructor leaves
                        // dbRtn null, and the failure goes to the error log.
                        pTypes[i] = CtorParams[i].GetType();
                    }
                    System.Reflection.ConstructorInfo ctor = DBObjectType.GetConstructor(pTypes);

                    dbRtn = (DBObject)ctor.Invoke(CtorParams);
                    // The object is registered under its own runtime type and PrimaryKey, not the
                    // requested ones; for types other than the three cached ones, a new object is
                    // built on every call.
                    AddDBObject(dbRtn);
                }
                catch (Exception ex)
                {
                    LogError.Write(ex.Message + Environment.NewLine + ex.StackTrace);
                }
            }

			return dbRtn;
		}

		private void AddDBObject(DBObject newDBObject)
		{
			string allDBObjectsKey = newDBObject.GetType().Name + newDBObject.PrimaryKey.ToString();

			if (!m_allDBObjects.ContainsKey(allDBObjectsKey))
			{
				m_allDBObjects.Add(allDBObjectsKey, new WeakReference(newDBObject));
			}
			else
			{
				// A live entry is kept and the new object is left unregistered; a dead one is
				// replaced.
				if (!((WeakReference)m_allDBObjects[allDBObjectsKey]).IsAlive)
				{
					m_allDBObjects[allDBObjectsKey] = new WeakReference(newDBObject);
				}
			}
		}

		public void RefreshAll()
		{
		}

		public int Count
		{
			get
			{
				// Includes entries whose objects may already have been collected.
				return m_allDBObjects.Count;
			}
		}


		private static DBObjectsObserver m_Singleton;

		private Hashtable m_allDBObjects = new Hashtable();
    }
}
