using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SOLLATRA.LibCore.MVVM
{
    /// <summary>
    /// Base dos view models do chamador. Sem tipos WPF: owner é a janela que o MasterView atribui
    /// ao ser ativado, e RequestClose é o que o CadWin transforma no seu DialogResult.
    /// </summary>
    public abstract class BaseViewModel : INotifyPropertyChanged
    {
        public object? owner { get; set; }

        public event PropertyChangedEventHandler? PropertyChanged;

        public event Action<bool?>? RequestClose;

        // Fecha a janela que hospeda o view model com o resultado dado
        protected void OnRequestClose(bool? resultado) => RequestClose?.Invoke(resultado);

        protected void OnPropertyChanged([CallerMemberName] string? propertyName = null) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        protected void SetProperty<T>(ref T campo, T valor, [CallerMemberName] string? propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(campo, valor))
                return;

            campo = valor;
            OnPropertyChanged(propertyName);
        }
    }
}
