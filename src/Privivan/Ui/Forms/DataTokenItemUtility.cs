using Privivan.Collections;
using System;
using System.Collections.Generic;

namespace Privivan.Ui.Forms;

/// <summary>
/// Предоставляет методы расширения для работы с элементами токенов данных в текстовых полях с поддержкой токенов.
/// </summary>
/// <remarks>
/// Этот класс содержит методы расширения для работы с элементами коллекции токенов, включая поиск, сравнение
/// и управление элементами с невалидными свойствами <see cref="TokenItem.ErrorState"/>.
/// </remarks>
public static class DataTokenItemUtility
{
    /// <summary>
    /// Определяет, равны ли два объекта данных, используя сравнение ссылок или интерфейс <see cref="IComparable{T}"/>.
    /// </summary>
    /// <typeparam name="TData">Тип данных, ограниченный ссылочными типами.</typeparam>
    /// <param name="objData1">Первый объект для сравнения.</param>
    /// <param name="objData2">Второй объект для сравнения.</param>
    /// <returns>
    /// <see langword="true"/> если объекты равны по ссылке, или реализуют <see cref="IComparable{T}"/> и сравнение возвращает 0;
    /// иначе <see langword="false"/>.
    /// </returns>
    /// <remarks>
    /// Сначала проверяется равенство ссылок. Если объекты не одинаковые по ссылке, и первый объект реализует <see cref="IComparable{T}"/>,
    /// выполняется сравнение с помощью <see cref="IComparable{T}.CompareTo(T)"/>.
    /// </remarks>
    public static bool Equals<TData>(TData objData1, TData objData2) where TData : class
    {
        // Если объекты одинаковые по ссылке, то они равны
        if (ReferenceEquals(objData1, objData2))
        {
            // Two null arguments are equal here; one null argument falls through and yields false
            // because null is never IComparable.
            return true;
        }

        // Если объекты реализуют IComparable<T>, то сравниваем их с помощью CompareTo
        if (objData1 is IComparable<TData> objComparable)
        {
            // Only the first argument is checked for IComparable, so swapping the arguments can
            // change the result when just one of the two types implements it.
            return objComparable.CompareTo(objData2) == 0;
        }

        // Если объекты не одинаковые по ссылке и не реализуют IComparable<T>, то они не равны
        return false;
    }

    /// <summary>
    /// Определяет, равны ли два токена данных, сравнивая их свойства <see cref="IDataTokenItem{TData}.Data"/>.
    /// </summary>
    /// <typeparam name="TData">Тип данных, ограниченный ссылочными типами.</typeparam>
    /// <param name="objToken1">Первый токен для сравнения.</param>
    /// <param name="objToken2">Второй токен для сравнения.</param>
    /// <returns>
    /// <see langword="true"/> если токены одинаковые по ссылке, или их свойства <see cref="IDataTokenItem{TData}.Data"/> равны;
    /// иначе <see langword="false"/>.
    /// </returns>
    /// <remarks>
    /// Сначала проверяется равенство ссылок на токены. Если токены не одинаковые по ссылке, сравниваются их свойства <see cref="IDataTokenItem{TData}.Data"/>
    /// с помощью метода <see cref="Equals{TData}(TData, TData)"/>.
    /// </remarks>
    public static bool Equals<TData>(IDataTokenItem<TData> objToken1, IDataTokenItem<TData> objToken2) where TData : class
    {
        // Если токены одинаковые по ссылке, то они равны
        if (ReferenceEquals(objToken1, objToken2))
        {
            // The tokens themselves are not checked for null; a null token with a different other
            // token throws when its Data is read.
            return true;
        }

        // Сравниваем данные
        return Equals(objToken1.Data, objToken2.Data);
    }

    /// <summary>
    /// Пытается найти первый токен с указанными данными в коллекции токенов.
    /// </summary>
    /// <typeparam name="TData">Тип данных, ограниченный ссылочными типами.</typeparam>
    /// <typeparam name="TTokenItem">Тип токена, который реализует <see cref="IDataTokenItem{TData}"/>.</typeparam>
    /// <param name="objTokens">Коллекция токенов для поиска.</param>
    /// <param name="objData">Искомые данные.</param>
    /// <param name="objOutToken">
    /// При возврате содержит найденный токен, если токен с указанными данными найден;
    /// иначе <see langword="null"/>.
    /// </param>
    /// <returns>
    /// <see langword="true"/> если токен с указанными данными найден; иначе <see langword="false"/>.
    /// </returns>
    /// <remarks>
    /// Метод пропускает токены, которые находятся в состоянии загрузки (<see cref="TokenItem.IsLoading"/> равно <see langword="true"/>),
    /// имеют свойство <see cref="TokenItem.ErrorState"/>, равное <see cref="ETokenItemErrorState.Error"/>, или не содержат данных.
    /// Сравнение данных выполняется с помощью метода <see cref="Equals{TData}(TData, TData)"/>.
    /// </remarks>
    public static bool TryGetValue<TData, TTokenItem>(
        this TokenTextBoxControl.TokenItemCollection objTokens,
        TData objData,
        out TTokenItem? objOutToken
    ) where TData : class where TTokenItem : class, IDataTokenItem<TData>
    {
        // The out value stays null when the collection is empty or nothing matches.
        objOutToken = default;
        for (var i = 0; i < objTokens.Count; i++)
        {
            var objToken = (TokenItem)objTokens[i];

            // Tokens still loading or marked as an error are never matched, even when their data
            // is equal.
            if (objToken.IsLoading || objToken.ErrorState == ETokenItemErrorState.Error)
            {
                continue; // Пропускаем токены в процессе загрузки или с ошибками
            }

            // Tokens of another item type are skipped silently rather than treated as a mismatch
            // error.
            if (objToken is TTokenItem objTokenT)
            {
                // The search value is the left operand, so equality is decided by the IComparable
                // implementation of the value passed in, not of the stored data.
                if (objTokenT.Data is { } objTokenData && Equals(objData, objTokenData))
                {
                    objOutToken = objTokenT;
                    return true;
                }
            }
        }

        // Токен с указанными данными не найден
        return false;
    }

    /// <summary>
    /// Определяет, содержит ли коллекция токенов указанные данные.
    /// </summary>
    /// <typeparam name="TData">Тип данных, ограниченный ссылочными типами.</typeparam>
    /// <param name="objTokens">Коллекция токенов для проверки.</param>
    /// <param name="objData">Искомые данные.</param>
    /// <returns>
    /// <see langword="true"/> если коллекция содержит токен с указанными данными; иначе <see langword="false"/>.
    /// </returns>
    /// <remarks>
    /// Метод использует <see cref="TryGetValue{TData, TTokenItem}(TokenTextBoxControl.TokenItemCollection, TData, out TTokenItem?)"/>
    /// для поиска токена с указанными данными, где <c>TTokenItem</c> — <see cref="IDataTokenItem{TData}"/>.
    /// </remarks>
    public static bool Contains<TData>(
        this TokenTextBoxControl.TokenItemCollection objTokens,
        TData objData
    ) where TData : class
    {
        return objTokens.TryGetValue<TData, IDataTokenItem<TData>>(objData, out _);
    }

    /// <summary>
    /// Удаляет из коллекции все токены с указанными данными.
    /// </summary>
    /// <typeparam name="TData">Тип данных, ограниченный ссылочными типами.</typeparam>
    /// <param name="objTokens">Коллекция токенов, из которой удаляются токены.</param>
    /// <param name="objData">Данные, по которым нужно удалить токены.</param>
    /// <remarks>
    /// Метод перебирает коллекцию токенов в обратном порядке, проверяет каждый токен на соответствие указанным данным
    /// с помощью метода <see cref="Equals{TData}(TData, TData)"/> и удаляет все совпадающие токены.
    /// </remarks>
    public static void Remove<TData>(
        this TokenTextBoxControl.TokenItemCollection objTokens,
        TData objData
    ) where TData : class
    {
        // The loop runs from the end so that RemoveAt does not shift the indices of tokens not yet
        // visited; with three matches at 0, 1 and 2 it removes 2, then 1, then 0.
        for (var i = objTokens.Count - 1; i >= 0; i--)
        {
            // Each token is cast to IDataTokenItem with a null-forgiving operator, so every token
            // in the collection is expected to carry TData data; a token of another kind would
            // throw here.
            if (Equals((objTokens[i] as IDataTokenItem<TData>)!.Data, objData))
            {
                objTokens.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Получает перечислитель данных из коллекции токенов.
    /// </summary>
    /// <typeparam name="TData">Тип данных, ограниченный ссылочными типами.</typeparam>
    /// <param name="objTextBox">Текстовое поле с токенами.</param>
    /// <param name="bAllowDuplicates">
    /// Указывает, нужно ли включать дублирующиеся данные (<see langword="true"/>) или удалять их (<see langword="false"/>).
    /// По умолчанию <see langword="false"/>, то есть дубликаты удаляются.
    /// </param>
    /// <returns>Перечислитель данных из валидных токенов.</returns>
    /// <remarks>
    /// <para>
    /// Метод обрабатывает токены, которые не находятся в состоянии загрузки (<see cref="TokenItem.IsLoading"/> равно <see langword="false"/>)
    /// и не имеют ошибки (<see cref="TokenItem.ErrorState"/> равно <see cref="ETokenItemErrorState.None"/>).
    /// Каждый токен обрабатывается через интерфейс <see cref="IObjectWithItem{TItem}"/>, где <c>TItem</c> — <c>TData</c>.
    /// </para>
    /// <para>
    /// Если данные токена не равны <see langword="null"/> и не являются дубликатами (или дубликаты разрешены, <c>bAllowDuplicates = true</c>),
    /// данные возвращаются через перечислитель с помощью ключевого слова yield.
    /// Дублирующиеся данные проверяются с помощью таблицы <see cref="LookupTable{T}"/>.
    /// </para>
    /// </remarks>
    /// <seealso cref="IDataTokenItem{TData}"/>
    /// <seealso cref="IObjectWithItem{TItem}"/>
    /// <seealso cref="ETokenItemErrorState"/>
    /// <seealso cref="TokenItem.ErrorState"/>
    /// <seealso cref="TokenItem.IsLoading"/>
    public static IEnumerable<TData> GetData<TData>(this TokenTextBoxControl objTextBox, bool bAllowDuplicates = false)
        where TData : class
    {
        var nCount = objTextBox.Items.Count;

        if (nCount > 0)
        {
            // The table is sized to the item count, because at most that many distinct values can
            // be added.
            var objDuplicatesLookup = new LookupTable<TData>(nCount);

            // The count is read again on every step, because the enumeration is lazy and the
            // collection may change between yields.
            for (var i = 0; i < objTextBox.Items.Count; i++)
            {
                var objItem = (TokenItem)objTextBox.Items[i];

                // Unlike TryGetValue, only ErrorState None passes here, so tokens in any other
                // error state are also left out.
                if (objItem.ErrorState is not ETokenItemErrorState.None || objItem.IsLoading)
                {
                    continue;
                }

                if (objItem is not IObjectWithItem<TData> objTokenT)
                {
                    continue;
                }

                // Tokens without an item are skipped instead of yielding null.
                if (objTokenT.Item is not { } objData)
                {
                    continue;
                }

                if (bAllowDuplicates)
                {
                    yield return objData;
                    continue;
                }

                // TryAdd returns false for a value already seen, so only the first occurrence is
                // yielded and the original order is kept.
                if (objDuplicatesLookup.TryAdd(objData))
                {
                    yield return objData;
                }
            }
        }
    }

    /// <summary>
    /// The token is added at the end, using the item's Name as its text, and the data is attached
    /// after the token has been created.
    /// </summary>
    public static void Add<TData>(this TokenTextBoxControl objTextBox, TData objData) where TData : class, INamedItem
    {
        ((IDataTokenItem<TData>)objTextBox.AddNew(objTextBox.Items.Count, objData.Name)).Data = objData;
    }

    /// <summary>
    /// Each item becomes its own token in enumeration order; duplicates are added again, not
    /// merged.
    /// </summary>
    public static void Add<TData>(this TokenTextBoxControl objTextBox, IEnumerable<TData> objItems)
        where TData : class, INamedItem
    {
        foreach (var item in objItems)
        {
            objTextBox.Add(item);
        }
    }
}
