/*
 * Observable caption and amount pair whose Amount can change later and notify bindings, while
 * Caption is fixed once constructed.
 */
using Mellatra.Core.Infrastructure;

namespace JalneTia
{
    public class TotalItem : ObservableObject
    {
        private string _caption;
        private decimal _amount;

        public string Caption { get { return _caption; } private set { SetProperty(ref _caption, value); } }

        public decimal Amount { get { return _amount; } set { SetProperty(ref _amount, value); } }

        public TotalItem(string caption, decimal amount)
        {
            Caption = caption;
            Amount = amount;
        }
    }
}
