/*
 * Holds a value produced on first read by the creator delegate and then cached. The creator runs
 * at most once, and never if a value is set before the first read.
 */
namespace Forest.Obiekty
{
    public class LazyContainer<T>
    {

        private T val;

        private Creator<T> creator;

        private bool hasValue;

        public LazyContainer(Creator<T> creator)
        {
            // A null creator marks the value as already present, so reads return default(T)
            // instead of invoking a null delegate.
            if (creator == null)
            {
                this.hasValue = true;
            }
            this.creator = creator;
        }

        public T Value
        {
            get
            {
                return this.GetValue();
            }
            set
            {
                this.SetValue(value);
            }
        }

        private void SetValue(T value)
        {
            val = value;
            hasValue = true;
        }

        private T GetValue()
        {
            if (!this.hasValue)
            {
                this.val = this.creator();
                this.hasValue = true;
            }
            return this.val;
        }

        public static implicit operator LazyContainer<T>(T right)
        {
            // Wraps a plain value with no creator; the setter then marks it present, so no lazy
            // call happens.
            return new LazyContainer<T>(null) { Value = right };
        }

        public static implicit operator T(LazyContainer<T> container)
        {
            return container.Value;
        }
    }
}
