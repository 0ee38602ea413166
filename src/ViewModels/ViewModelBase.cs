/*
 * Supplies INotifyPropertyChanged to view models and the model: properties raise PropertyChanged
 * by name, or by a lambda such as () => Revision whose member name is extracted.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace DsjFwInstaller.ViewModels
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        protected void OnPropertyChanged<T>(Expression<Func<T>> expression)
        {
            // The cast throws unless the lambda body is a plain member access.
            MemberExpression memberExpression = (MemberExpression)expression.Body;
            OnPropertyChanged(memberExpression.Member.Name);
        }

        protected void OnPropertyChanged(string name)
        {
            // Copying the delegate to a local means a handler removed between the null check and
            // the call cannot leave a null invocation.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
