/*
 * A generic key and value pair whose two setters both route through SetProperty, inherited from
 * BasePropertyChanged.
 */
namespace WPFree {
    public class KVP<TKey, TVal> : BasePropertyChanged {

        private TVal _val = default(TVal);
        private TKey _key = default(TKey);

        public TKey Key {
            get { return _key; }
            set { SetProperty(value, ref _key, "Key"); }
        }
        
        public TVal Val {
            get { return _val; }
            set { SetProperty(value, ref _val, "Val"); }
        }
    }

}
