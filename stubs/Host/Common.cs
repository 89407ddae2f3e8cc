// Stand-in for the host program's common API (Sage.PL.Common.*): service factory, messages,
// validation result, comparer and the view-model base. The host is not served here.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Unity;

namespace Sage.PL.Common.Interfaces
{
    public interface IServiceFactory
    {
        T Resolve<T>();
    }

    /// <summary>
    /// Hands every request on to the host's Unity container.
    /// </summary>
    public class UnityServiceFactory : IServiceFactory
    {
        private readonly IUnityContainer container;

        public UnityServiceFactory(IUnityContainer container) => this.container = container;

        public T Resolve<T>() => this.container.Resolve<T>();
    }

    public enum PossibleResults { Ok, OkCancel, YesNo }

    public enum MessageType { Info, Warning, Error, Question }

    public enum MessageResult { None, Ok, Cancel, Close, Yes, No }

    public interface IShowMessage
    {
        void ShowMessage(string message, string title, object owner = null);

        MessageResult ShowMessage(string message, string title, PossibleResults possibleResults, MessageType messageType, MessageResult defaultResult);

        void ShowError(string message, string title);

        MessageResult ShowQuestion(string message, string title);

        MessageResult ShowValidationResultInfo(string header, Validation.ValidationResult validationResult, string title,
            string okText, string cancelText, MessageType messageType, MessageResult defaultResult);
    }

    /// <summary>
    /// Plain stand-in for the host's message boxes: it shows nothing, keeps every text it is given
    /// and answers with <see cref="Answer"/>, or, while that is not set, with the caller's default
    /// (No for a question).
    /// </summary>
    public class ShowMessageStandIn : IShowMessage
    {
        public List<string> Messages { get; } = new List<string>();

        public MessageResult? Answer { get; set; }

        public void ShowMessage(string message, string title, object owner = null) => this.Messages.Add(message);

        public MessageResult ShowMessage(string message, string title, PossibleResults possibleResults, MessageType messageType, MessageResult defaultResult)
        {
            this.Messages.Add(message);
            return this.Answer ?? defaultResult;
        }

        public void ShowError(string message, string title) => this.Messages.Add(message);

        public MessageResult ShowQuestion(string message, string title)
        {
            this.Messages.Add(message);
            return this.Answer ?? MessageResult.No;
        }

        public MessageResult ShowValidationResultInfo(string header, Validation.ValidationResult validationResult, string title,
            string okText, string cancelText, MessageType messageType, MessageResult defaultResult)
        {
            this.Messages.AddRange(validationResult.Errors);
            this.Messages.AddRange(validationResult.Warnings);
            return this.Answer ?? defaultResult;
        }
    }
}

namespace Sage.PL.Common.Interfaces.Validation
{
    public class ValidationResult
    {
        public List<string> Errors { get; set; } = new List<string>();

        public List<string> Warnings { get; set; } = new List<string>();

        public bool HasErrors => this.Errors?.Count > 0;

        public bool HasWarings => this.Warnings?.Count > 0;
    }
}

namespace Sage.PL.Common.Interfaces.Utilities
{
    /// <summary>
    /// Orders strings so that runs of digits compare by their numeric value ("9" before "10").
    /// </summary>
    public class NumericStringComparer : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            if (x == null || y == null)
            {
                return x == null ? (y == null ? 0 : -1) : 1;
            }

            int i = 0, j = 0;
            while (i < x.Length && j < y.Length)
            {
                if (char.IsDigit(x[i]) && char.IsDigit(y[j]))
                {
                    int startX = i, startY = j;
                    while (i < x.Length && char.IsDigit(x[i])) i++;
                    while (j < y.Length && char.IsDigit(y[j])) j++;
                    var numberX = x.Substring(startX, i - startX).TrimStart('0');
                    var numberY = y.Substring(startY, j - startY).TrimStart('0');
                    var result = numberX.Length != numberY.Length
                        ? numberX.Length.CompareTo(numberY.Length)
                        : string.CompareOrdinal(numberX, numberY);
                    if (result != 0) return result;
                }
                else
                {
                    var result = x[i].CompareTo(y[j]);
                    if (result != 0) return result;
                    i++;
                    j++;
                }
            }

            return (x.Length - i).CompareTo(y.Length - j);
        }
    }
}

namespace Sage.PL.Common.Wpf.ViewModel
{
    /// <summary>
    /// The host's view-model base: property change notification and the grid layouts of the
    /// current user, kept by name for the time the program runs.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged, IDisposable
    {
        private static readonly Dictionary<string, string> layouts = new Dictionary<string, string>();

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged([CallerMemberName] string propertyName = null) =>
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            field = value;
            this.OnPropertyChanged(propertyName);
            return true;
        }

        public void SaveDefaultLayoutSettings(string name, string layout)
        {
            lock (layouts)
            {
                layouts[name] = layout;
            }
        }

        public string RestoreLastUsedLayoutSettings(string name)
        {
            lock (layouts)
            {
                return layouts.TryGetValue(name, out var layout) ? layout : null;
            }
        }

        public virtual void Dispose()
        {
        }
    }
}
