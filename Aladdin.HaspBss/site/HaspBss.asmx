<%@ WebService Class="Aladdin.HaspBss.HaspBss" %>
