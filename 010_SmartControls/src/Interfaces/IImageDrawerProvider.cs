using System;

namespace SmartControls.Interfaces
{
    /// <summary>
    /// Поставщик экземпляров для прорисовки 
    /// отдельного изображения 
    /// </summary>
    public interface IImageDrawerProvider
    {
        /// <summary>
        /// Возвращает элемент, отрисовывающий изображение, 
        /// </summary>
        /// <param name="key">Имя изображения</param>
       IDrawer GetDrawerByKey(String key);
    }
}
