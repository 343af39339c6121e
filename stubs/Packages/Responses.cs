// Stand-in for the maker's framework package GALREVAN.Framework.Common: the reply bodies of a
// service.
using System.Collections.Generic;

namespace GALREVAN.Framework.Common.Responses
{
    public class ResponseObject<T>
    {
        public T? Data { get; set; }
    }

    public class ResponsePagination<T>
    {
        public List<T>? Data { get; set; }
    }
}
