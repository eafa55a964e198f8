using System;
using System.Drawing;
using System.Windows.Forms;

namespace SmartControls.Interfaces
{
    /// <summary>
    /// Интерфейс для компонента, отвечающего за выполнение 
    /// определенных анимационых эффектов
    /// </summary>
    public interface IEffect:IDisposable
    {
        ///<summary>
        /// Сброс исходное состояние эффекта
        ///</summary>
       void Reset();

       ///<summary>
       /// Перевод системы к следующему кардру эффекта
       ///</summary>
       void NextFrame();

       ///<summary>
       /// Вызывается в момент отрисовки эффекта
       ///</summary>
       void OnDraw();

       ///<summary>
       /// Возвращает статус состояния эффекта, 
       /// завершен или нет
       ///</summary>
       Boolean IsFinished();

       ///<summary>
       /// Возвращает статус состояния эффекта, 
       /// удален или нет
       ///</summary>
       Boolean IsDisposed();

       ///<summary>
       /// Инициализация эффекта путем передачи первого и второго изобаржений, 
       /// а также параметра определяющего направление эффекта
       ///</summary>
       void Init(Image fisrtImage, Image secondImage, AnimateOption animOtion);

    }
}
