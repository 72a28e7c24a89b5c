// Stand-in for CommunityToolkit.Maui.Markup's binding extensions (Bind, BindCommand,
// BindTapGesture): each builds a real MAUI Binding on the object and returns it for chaining.
using System.Globalization;
using System.Linq.Expressions;
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Markup
{
    /// <summary>
    /// Builds MAUI bindings for the markup extensions: each overload turns its arguments into a
    /// path-based Binding, a FuncConverter or a TupleConverter-driven MultiBinding, sets it on the
    /// object and hands the object back for chaining; typed overloads reduce their getter to a
    /// dotted path through PathOf.
    /// </summary>
    public static class BindableObjectExtensions
    {
        const string bindingContextPath = Binding.SelfPath;

        public static TBindable Bind<TBindable>(this TBindable bindable, BindableProperty property,
            string path = bindingContextPath, BindingMode mode = BindingMode.Default, IValueConverter converter = null,
            object converterParameter = null, string stringFormat = null, object source = null,
            object targetNullValue = null, object fallbackValue = null) where TBindable : BindableObject
        {
            bindable.SetBinding(property, new Binding(path, mode, converter, converterParameter, stringFormat, source)
            {
                TargetNullValue = targetNullValue,
                FallbackValue = fallbackValue
            });
            return bindable;
        }

        public static TBindable Bind<TBindable, TSource, TDest>(this TBindable bindable, BindableProperty property,
            string path = bindingContextPath, BindingMode mode = BindingMode.Default, Func<TSource, TDest> convert = null,
            Func<TDest, TSource> convertBack = null, string stringFormat = null, object source = null,
            TDest targetNullValue = default, TDest fallbackValue = default) where TBindable : BindableObject
        {
            var converter = new FuncConverter<TSource, TDest, object>(convert, convertBack);
            return bindable.Bind(property, path, mode, converter, null, stringFormat, source, targetNullValue, fallbackValue);
        }

        public static TBindable Bind<TBindable, TSource, TParam, TDest>(this TBindable bindable, BindableProperty property,
            string path = bindingContextPath, BindingMode mode = BindingMode.Default, Func<TSource, TParam, TDest> convert = null,
            Func<TDest, TParam, TSource> convertBack = null, TParam converterParameter = default, string stringFormat = null,
            object source = null, TDest targetNullValue = default, TDest fallbackValue = default) where TBindable : BindableObject
        {
            var converter = new FuncConverter<TSource, TDest, TParam>(convert, convertBack);
            return bindable.Bind(property, path, mode, converter, converterParameter, stringFormat, source, targetNullValue, fallbackValue);
        }

        /// <summary>Binds the object's default property (see DefaultBindableProperties).</summary>
        public static TBindable Bind<TBindable>(this TBindable bindable, string path = bindingContextPath,
            BindingMode mode = BindingMode.Default, IValueConverter converter = null, object converterParameter = null,
            string stringFormat = null, object source = null, object targetNullValue = null, object fallbackValue = null)
            where TBindable : BindableObject
        {
            return bindable.Bind(DefaultBindableProperties.GetFor(bindable), path, mode, converter, converterParameter,
                stringFormat, source, targetNullValue, fallbackValue);
        }

        public static TBindable Bind<TBindable, TSource, TDest>(this TBindable bindable, string path = bindingContextPath,
            BindingMode mode = BindingMode.Default, Func<TSource, TDest> convert = null, Func<TDest, TSource> convertBack = null,
            string stringFormat = null, object source = null, TDest targetNullValue = default, TDest fallbackValue = default)
            where TBindable : BindableObject
        {
            return bindable.Bind(DefaultBindableProperties.GetFor(bindable), path, mode, convert, convertBack, stringFormat,
                source, targetNullValue, fallbackValue);
        }

        /// <summary>Typed binding: the getter's member path becomes the binding path.</summary>
        public static TBindable Bind<TBindable, TBindingContext, TSource, TDest>(this TBindable bindable, BindableProperty property,
            Expression<Func<TBindingContext, TSource>> getter, Action<TBindingContext, TSource> setter = null,
            BindingMode mode = BindingMode.Default, Func<TSource, TDest> convert = null, Func<TDest, TSource> convertBack = null,
            string stringFormat = null, TBindingContext source = default, TDest targetNullValue = default, TDest fallbackValue = default)
            where TBindable : BindableObject
        {
            // Unlike the toolkit, whose typed overloads build a TypedBinding from the getter and
            // use the setter for writing back, this stub ignores the setter and binds by the text
            // path PathOf reads from the getter's member chain, so s => s.Customer.Name becomes
            // "Customer.Name" and any other getter body falls back to the binding context itself.
            return bindable.Bind(property, PathOf(getter.Body), mode, convert, convertBack, stringFormat,
                source, targetNullValue, fallbackValue);
        }

        public static TBindable Bind<TBindable, TBindingContext, TSource>(this TBindable bindable, BindableProperty property,
            Expression<Func<TBindingContext, TSource>> getter, Action<TBindingContext, TSource> setter = null,
            BindingMode mode = BindingMode.Default, string stringFormat = null, TBindingContext source = default)
            where TBindable : BindableObject
        {
            // The setter is likewise ignored here; the path comes from PathOf as above.
            return bindable.Bind(property, PathOf(getter.Body), mode, null, null, stringFormat, source);
        }

        /// <summary>
        /// Multi-binding: one binding per path (all on source); their values reach convert as one
        /// value tuple, in path order.
        /// </summary>
        public static TBindable Bind<TBindable, TSource, TDest>(this TBindable bindable, BindableProperty property,
            Func<TSource, TDest> convert, string[] paths, BindingMode mode = BindingMode.Default, object source = null)
            where TBindable : BindableObject
        {
            var multiBinding = new MultiBinding { Mode = mode, Converter = new TupleConverter<TSource, TDest>(convert) };
            foreach (var path in paths)
                multiBinding.Bindings.Add(new Binding(path, source: source));
            bindable.SetBinding(property, multiBinding);
            return bindable;
        }

        public static TBindable BindCommand<TBindable>(this TBindable bindable, string path = bindingContextPath,
            object source = null, string parameterPath = bindingContextPath, object parameterSource = null)
            where TBindable : BindableObject
        {
            var (commandProperty, parameterProperty) = DefaultBindableProperties.GetCommandFor(bindable);
            bindable.SetBinding(commandProperty, new Binding(path, source: source));
            if (parameterPath is not null && parameterProperty is not null)
                bindable.SetBinding(parameterProperty, new Binding(parameterPath, source: parameterSource));
            return bindable;
        }

        public static TGestureElement BindTapGesture<TGestureElement>(this TGestureElement gestureElement, string commandPath,
            object commandSource = null, string parameterPath = null, object parameterSource = null, int? numberOfTapsRequired = null)
            where TGestureElement : BindableObject, IGestureRecognizers
        {
            var gesture = new TapGestureRecognizer();
            if (numberOfTapsRequired.HasValue)
                gesture.NumberOfTapsRequired = numberOfTapsRequired.Value;
            gesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(commandPath, source: commandSource));
            if (parameterPath is not null)
                gesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding(parameterPath, source: parameterSource));
            gestureElement.GestureRecognizers.Add(gesture);
            return gestureElement;
        }

        static string PathOf(Expression expression)
        {
            var parts = new List<string>();
            while (expression is MemberExpression member)
            {
                parts.Insert(0, member.Member.Name);
                expression = member.Expression;
            }
            if (expression is UnaryExpression unary)
                return PathOf(unary.Operand);
            return parts.Count == 0 ? bindingContextPath : string.Join(".", parts);
        }
    }

    /// <summary>Multi-value converter that packs the values into the value tuple TSource.</summary>
    public class TupleConverter<TSource, TDest> : IMultiValueConverter
    {
        readonly Func<TSource, TDest> _convert;

        public TupleConverter(Func<TSource, TDest> convert) => _convert = convert;

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var types = typeof(TSource).GetGenericArguments();
            var items = types.Select((type, i) => i < values.Length && type.IsInstanceOfType(values[i])
                ? values[i]
                : type.IsValueType ? Activator.CreateInstance(type) : null).ToArray();
            return _convert((TSource)Activator.CreateInstance(typeof(TSource), items));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }

    /// <summary>Value converter made of the lambdas handed to Bind.</summary>
    public class FuncConverter<TSource, TDest, TParam> : IValueConverter
    {
        readonly Func<TSource, TDest> _convert;
        readonly Func<TDest, TSource> _convertBack;
        readonly Func<TSource, TParam, TDest> _convertWithParam;
        readonly Func<TDest, TParam, TSource> _convertBackWithParam;

        public FuncConverter(Func<TSource, TDest> convert = null, Func<TDest, TSource> convertBack = null)
        {
            _convert = convert;
            _convertBack = convertBack;
        }

        public FuncConverter(Func<TSource, TParam, TDest> convert, Func<TDest, TParam, TSource> convertBack)
        {
            _convertWithParam = convert;
            _convertBackWithParam = convertBack;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var input = value is TSource typed ? typed : default;
            if (_convert is not null)
                return _convert(input);
            if (_convertWithParam is not null)
                return _convertWithParam(input, parameter is TParam p ? p : default);
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var input = value is TDest typed ? typed : default;
            if (_convertBack is not null)
                return _convertBack(input);
            if (_convertBackWithParam is not null)
                return _convertBackWithParam(input, parameter is TParam p ? p : default);
            return value;
        }
    }
}
