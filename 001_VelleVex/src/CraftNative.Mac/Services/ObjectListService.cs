/*
 * Mac object list service whose behavior all comes from ObjectListServiceBase.
 */
using CraftNative.Core.Services;

namespace CraftNative.Mac.Services
{
    public class ObjectListService : ObjectListServiceBase, IObjectListService
    {
        public ObjectListService()
        {
        }
    }
}
