/*
 * Lazily supplies a per-instance value for a property or field through PostSharp location
 * interception. CreateInstance gives each object its own copy of the aspect with an empty cached
 * value, so objects never share a cached value. Reading the location runs a generic Initialize
 * method once, then returns the cached value. The remaining properties carry configuration, with
 * no logic here.
 */
using System;
using PostSharp.Aspects;
using System.Windows.Input;
using Unity;
using System.Reflection;
using System.Linq.Expressions;
using QuaraFen.Shared.Contracts;

namespace QuaraFen.Shared
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public class AutoCommandAttribute : LocationInterceptionAspect, ICommandAttribute, IInstanceScopedAspect
    {
        /// <summary>
        /// A new attribute is not context-independent but is registered with the command directory;
        /// IsActive starts false.
        /// </summary>
        public AutoCommandAttribute()
        {
            IsContextIndependendActive = false;
            RegisterWithCommandDirectory = true;
        }





        private object createdValue = null;

        public object CreateInstance(AdviceArgs adviceArgs)
        {
            // MemberwiseClone copies the configured properties; the cache is then cleared so the
            // new instance starts empty.
            var aspect = (AutoCommandAttribute)MemberwiseClone();
            aspect.createdValue = null;
            return aspect;
        }

        public void RuntimeInitializeInstance()
        {
        }

        #region Public Properties

        public bool IsContextIndependendActive
        {
            get;
            set;
        }

        public bool RegisterWithCommandDirectory
        {
            get;
            set;
        }

        public Tuple<ModifierKeys, Key> Shortcut
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public bool IsActive
        {
            get;
            set;
        }

        #endregion

        #region Advice Params

        public string OnExecuteMethodName
        {
            get;
            set;
        }

        public string OnCanExecuteMethodName
        {
            get;
            set;
        }

        #endregion

        public override void OnGetValue(LocationInterceptionArgs args)
        {
            if (createdValue == null)
            {
                // get conrete initialize method with argument type of location
                var initializeMethod = GetType().GetMethod("Initialize");
                // The generic argument defaults to object; for a location typed Foo<int> it
                // becomes int, the first generic argument.
                var argType = typeof(object);
                if (args.Location.LocationType.IsGenericType)
                {
                    argType = args.Location.LocationType.GetGenericArguments()[0];
                }
                var genericInitializeMethod = initializeMethod.MakeGenericMethod(argType);
                // Initialize receives the interception args. If createdValue is still null
                // afterwards, the lookup and call repeat on every read.
                genericInitializeMethod.Invoke(this, new object[] { args });
            }

            args.Value = createdValue;
        }
    }
}
