using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Xunit;

namespace Telvonex.UI.Tests
{
    public class ConcurrentObservableCollectionTests
    {
        [Fact]
        public void Changes_AreReportedOnePerCall()
        {
            var collection = new ConcurrentObservableCollection<int>();
            var actions = new List<string>();
            collection.CollectionChanged += (s, e) => actions.Add(e.Action.ToString());

            collection.Add(3);
            collection.AddRange(new[] { 1, 2 });
            collection.AddRange(Enumerable.Empty<int>());
            collection.Sort((a, b) => a.CompareTo(b));
            Assert.Equal(2, collection.RemoveAll(i => i > 1));
            Assert.False(collection.Remove(99));
            collection.Move(0, 0);

            Assert.Equal(new[] { "Add", "Reset", "Reset", "Reset", "Move" }, actions);
            Assert.Equal(new[] { 1 }, collection.ToArray());
        }

        [Fact]
        public async Task Enumeration_IsASnapshot_WhileOtherThreadsAdd()
        {
            var collection = new ConcurrentObservableCollection<int>(Enumerable.Range(0, 1000));

            var adding = Task.Run(() =>
            {
                for (var i = 0; i < 1000; i++)
                {
                    collection.Add(i);
                }
            });

            var sums = 0L;
            foreach (var item in collection)
            {
                sums += item;
            }

            await adding;
            Assert.Equal(2000, collection.Count);
            Assert.True(sums >= 499500);
        }
    }
}
