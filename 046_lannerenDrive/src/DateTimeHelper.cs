using System;

namespace lanneren.Drive
{
  /// <summary>
  /// Compares two times to the second and allows an hour of difference for daylight-saving shifts.
  /// </summary>
  public static class DateTimeHelper
  {
    //При корректировки точности сработает ошибка в одном месте, 
    //если на клиенте включено / выключено летнее время
    //и мы находимся между датами 2011-2014гг.
    //В этом случае информация на сервере и в нативном клиенте может немного расходиться.

    public static bool IsDatesEqualSecondsAccuracy(DateTime dt1, DateTime dt2)
    {
      //Вариант, когда на сервере проставлено летнее время, а на клиенте - зимнее.
      //Процессор времени отдаст информацию о том, что час прошел наоборот.
      //Соответственно подбираем толерантность, чтобы это не вызывало ошибку.

      var clientHourSubtractor = dt2.IsDaylightSavingTime() == DateTime.Now.IsDaylightSavingTime() ? 0 : 1;

      var year = dt2.Year;
      if (year == 2011 || year == 2012 || year == 2013 || year == 2014)
        clientHourSubtractor = 1;

      //Вычисляем разницу в часах с учетом толерантности
      return (dt1.Year == dt2.Year
        && dt1.Month == dt2.Month
        && dt1.Day == dt2.Day
        && Math.Abs(dt1.Hour - dt2.Hour) <= clientHourSubtractor
        && dt1.Minute == dt2.Minute && dt1.Second == dt2.Second);
    }
  }

}
