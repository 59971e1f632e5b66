using System.Collections.Generic;
using VALNOTEC.Config.Two.Core.Domain.Enums;
using VALNOTEC.Config.Two.Core.Models;

namespace VALNOTEC.Config.Two.Desktop.Models
{
    /// <summary>
    /// Конфигурация приложения
    /// </summary>
    public class AppConfigurationDesktop : AppConfigurationBase
    {
        /// <summary>
        /// Подключения SpProg
        /// </summary>
        public ICollection<SpProgConnection> SpProgConnections { get; set; }

        /// <summary>
        /// Подключения GdProg
        /// </summary>
        public ICollection<GdProgConnection> GdProgConnections { get; set; }

        /// <summary>
        /// Подключения MiniProg
        /// </summary>
        public ICollection<MiniProgConnection> MiniProgConnections { get; set; }

        /// <summary>
        /// Ширина главного окна
        /// </summary>
        public double WindowWidth { get; set; }

        /// <summary>
        /// Высота главного окна
        /// </summary>
        public double WindowHeight { get; set; }

        /// <summary>
        /// Положение главного окна на экране по левой стороне монитора
        /// </summary>
        public double WindowLeft { get; set; }

        /// <summary>
        /// Положение главного окна на экране по верхней стороне монитора
        /// </summary>
        public double WindowTop { get; set; }

        /// <summary>
        /// Главное окно развернуто на весь экран
        /// </summary>
        public bool WindowMaximized { get; set; }

        /// <summary>
        /// Номер пропущенной версии
        /// </summary>
        public string SkipVersion { get; set; }

        /// <summary>
        /// Ширина окна монитора
        /// </summary>
        public double MonitorWindowWidth { get; set; }

        /// <summary>
        /// Высота окна монитора
        /// </summary>
        public double MonitorWindowHeight { get; set; }

        /// <summary>
        /// Положение окна монитора на экране по левой стороне монитора
        /// </summary>
        public double MonitorWindowLeft { get; set; }

        /// <summary>
        /// Положение окна монитора на экране по верхней стороне монитора
        /// </summary>
        public double MonitorWindowTop { get; set; }

        public bool MonitorWindowMaximized { get; set; }

        /// <summary>
        /// Ширина левой колонки в мониторе
        /// </summary>
        public double MonitorSplitterColumnsWidth { get; set; }

        /// <summary>
        /// Высота строк в мониторе
        /// </summary>
        public double MonitorSplitterRowsHeight { get; set; }

        /// <summary>
        /// Ширина окна истории
        /// </summary>
        public double HistoryWindowWidth { get; set; }

        /// <summary>
        /// Высота окна истории
        /// </summary>
        public double HistoryWindowHeight { get; set; }

        /// <summary>
        /// Положение окна истории на экране по левой стороне монитора
        /// </summary>
        public double HistoryWindowLeft { get; set; }

        /// <summary>
        /// Положение окна истории на экране по верхней стороне монитора
        /// </summary>
        public double HistoryWindowTop { get; set; }

        public bool HistoryWindowMaximized { get; set; }

        public AppConfigurationDesktop()
        {
            SpProgConnections = new List<SpProgConnection>();
            GdProgConnections = new List<GdProgConnection>();
            MiniProgConnections = new List<MiniProgConnection>();
        }
    }
}
