// Store of items of type T keyed by K, as the data sources implement it and Acquaint.Native.Droid's services call it.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Acquaint.Abstractions
{
    public interface IDataSource<T, K>
    {
        Task<IEnumerable<T>> GetItems();

        /// <summary>Null when no item has the key.</summary>
        Task<T> GetItem(K id);

        Task<bool> AddItem(T item);

        /// <summary>False when no stored item has the item's key.</summary>
        Task<bool> UpdateItem(T item);

        Task<bool> RemoveItem(T item);

        Task<bool> HasItems();
    }
}
